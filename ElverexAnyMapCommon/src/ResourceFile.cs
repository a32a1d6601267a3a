/*
 * Loads embedded resources by folder and file name, and assembles self-contained HTML pages from
 * them. A resource name is built from the assembly's short name, ".Resources.", the ResourcePath
 * name, and the file name with slashes turned into dots. Until EnableAppResources records the
 * app's assembly, every lookup goes to this assembly. After that the app assembly is tried first,
 * and names it lacks are remembered in a locked set, so later lookups go straight to this
 * assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;


namespace Elverex.AnyMap.Common
{

    /// <summary>
    /// Each member's name becomes a segment of the resource name: ResourcePath.Scripts with
    /// "lib/map.js" looks up "…Resources.Scripts.lib.map.js". Renaming a member therefore breaks
    /// its lookups.
    /// </summary>
    public enum ResourcePath : int
    {
        Images = 0,
        Misc   = 1,
        Pages  = 2,
        Scripts = 3,
        Styles  = 4,
        LocalResource = 5
    }


	public static class ResourceFile
	{
	    /// <summary>
	    /// Null until EnableAppResources runs; while it is null, every lookup goes to the common
	    /// assembly.
	    /// </summary>
	    private static Assembly _appAssembly;
        private static Assembly _commonAssembly;

	    private static string _appResourceRoot;
	    private static string _commonResourceRoot;

	    /// <summary>
	    /// Names of resources found to be missing from the app assembly; it is read and written
	    /// only under a lock on itself.
	    /// </summary>
	    private static HashSet<string> _commonPaths;

	    static ResourceFile()
	    {
	        _commonAssembly = typeof(ResourceFile).Assembly;
	        _commonResourceRoot = GetResourceRootPath(_commonAssembly);
	        _commonPaths = new HashSet<string>();
	    }


        /// <summary>
        /// Placeholders are replaced before anything is inlined, so {platform}, {variant} or
        /// {viewport} inside a stylesheet or script file stays as written. Linked styles, then
        /// scripts, then images are then inlined in turn.
        /// </summary>
        public static string GetHtmlContent(string fileName)
		{
            var settings = App.Current.Settings;
		    var platform = App.Current.Platform;

		    var viewport = MapUtility.GetViewportMetaDataContent(settings.MapViewportScale);
		    // The platform version is the Android API level, compared as a number, so 9 is below 19.
		    var variant  = (platform == Platform.Android && int.Parse(App.Current.PlatformVersion) < 19) ? ".android.pre19" : "";

            // Get HTML file...
            var html = ReadString(ResourcePath.Pages, fileName.Replace('/', '.'))
                .Replace("{platform}", platform.ToString().ToLower())
                .Replace("{variant}",  variant)
                .Replace("{viewport}", viewport);


            // Inject stylesheets
            var pos = 0;

            // The offset 20 is the length of `<link href="/styles/`. The tag must be closed with
            // "/>", because the page goes on after it. The search resumes after the inlined styles,
            // whose tags add 19 characters.
            while (pos != -1)
            {
                pos = html.IndexOf("<link href=\"/styles/", pos);

                if (pos != -1)
                {
                    var end = html.IndexOf("\"", pos + 20);

                    // The parameter is reused for each linked file: href "/styles/map/base.css"
                    // yields "map/base.css", which is read as the Styles resource "map.base.css".
                    fileName = html.Substring(pos + 20, end - pos - 20);

                    // Everything from the tag start to "/>" is replaced, so any other attributes
                    // on the link tag are dropped.
                    end = html.IndexOf("/>", end + 1);

                    var styles = ReadString(ResourcePath.Styles, fileName.Replace('/', '.'));

                    html = html.Substring(0, pos) + "<style>\r\n" + styles + "\r\n</style>" + html.Substring(end + 2);
                    pos += 19 + styles.Length;
                }
            }

            // Inject scripts
            pos = 0;

            // The offset 22 is the length of `<script src="/scripts/`, and 11 is the length of
            // `"></script>`. The tag must appear exactly in that form. The search resumes after the
            // inlined script, whose tags add 21 characters.
            while (pos != -1)
            {
                pos = html.IndexOf("<script src=\"/scripts/", pos);

                if (pos != -1)
                {
                    var end = html.IndexOf("\"></script>", pos);

                    fileName = html.Substring(pos + 22, end - pos - 22);

                    var script = ReadString(ResourcePath.Scripts, fileName.Replace('/', '.'));

                    html = html.Substring(0, pos) + "<script>\r\n" + script + "\r\n</script>" + html.Substring(end + 11);
                    pos += 21 + script.Length;
                }
            }


            // Inject images...
            pos = 0;

            while (pos != -1)
            {
                // 33 is the length of this prefix; the image name runs from there to the next
                // quote.
                pos = html.IndexOf("<input type=\"image\" src=\"/images/", pos);

                if (pos != -1)
                {
                    var end = html.IndexOf("\"", pos + 33);

                    fileName = html.Substring(pos + 33, end - pos - 33);

                    var image = ReadByteArray(ResourcePath.Images, fileName.Replace('/', '.'));

                    // Only the src value is swapped, for a base64 data URI labelled image/png. The
                    // text from the closing quote on, including any later attributes, is kept.
                    html = html.Substring(0, pos) + "<input type=\"image\" src=\"data:image/png;base64," + Convert.ToBase64String(image) + html.Substring(end);
                    // Base64 text contains no '<', so the next search cannot match inside the
                    // inlined data.
                    pos  = end + 1;
                }
            }


            // Return HTML
            return html;
		}


        /// <summary>
        /// GetCallingAssembly returns the assembly of the method that called this one, so the call
        /// must come from code in the app assembly for that assembly's resources to take
        /// precedence.
        /// </summary>
        public static void EnableAppResources()
        {
            _appResourceRoot = GetResourceRootPath(_appAssembly = Assembly.GetCallingAssembly());
        }


	    public static StreamReader GetStreamReader(ResourcePath path, string fileName)
        {
            return new StreamReader(GetManifestResourceStream(path, fileName));
        }


	    /// <summary>
	    /// The buffer is sized from stream.Length, so the resource stream has to report its length.
	    /// </summary>
	    public static byte[] ReadByteArray(ResourcePath path, string fileName)
	    {
	        using var stream = GetManifestResourceStream(path, fileName);
	        var result = new byte[stream.Length];

            new BinaryReader(stream).Read(result, 0, result.Length);

            return result;
        }


	    public static string ReadString(ResourcePath path, string fileName)
        {
            using var reader = new StreamReader(GetManifestResourceStream(path, fileName));
            return reader.ReadToEnd();
        }


	    /// <summary>
	    /// Tries the app assembly first and falls back to this one. A name missing from both gets
	    /// whatever the common assembly lookup returns, which is null for an unknown name.
	    /// </summary>
	    private static Stream GetManifestResourceStream(ResourcePath path, string fileName)
	    {
	        var resourceName = path + "." + fileName;

	        if (_appAssembly == null)
            {
                return _commonAssembly.GetManifestResourceStream(_commonResourceRoot + resourceName);
            }
	        
	        var isCachedPath = false;

	        lock (_commonPaths)
	        {
	            isCachedPath = _commonPaths.Contains(resourceName);
	        }

	        if (isCachedPath)
	        {
	            return _commonAssembly.GetManifestResourceStream(_commonResourceRoot + resourceName);
	        }

	        Stream stream;

	        if ((stream = _appAssembly.GetManifestResourceStream(_appResourceRoot + resourceName)) != null)
	        {
	            return stream;
	        }

	        // Records the miss so later calls skip the app assembly. If two threads reach this
	        // point together, the Contains check keeps a single entry.
	        lock (_commonPaths)
	        {
	            if (!_commonPaths.Contains(resourceName))
	            {
	                _commonPaths.Add(resourceName);
	            }
	        }

	        return _commonAssembly.GetManifestResourceStream(_commonResourceRoot + resourceName);
	    }


	    /// <summary>
	    /// Takes the text before the first comma of the full name: "AppName, Culture=neutral,
	    /// PublicKeyToken=null" gives "AppName.Resources.".
	    /// </summary>
	    private static string GetResourceRootPath(Assembly assembly)
	    {
	        var commaPos    = assembly.FullName.IndexOf(',');
	        return assembly.FullName.Substring(0, commaPos) + ".Resources.";
	    }
    }

}
