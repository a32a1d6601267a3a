/*
 * Gives the app one access point to its resources. Every member except ReadImageSource passes its
 * arguments straight to Common.ResourceFile, and ReadImageSource loads an embedded image by
 * resource name.
 */
using Elverex.AnyMap.Common;
using System.IO;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    public static class ResourceFile
    {
        private const string LOCAL_RESOURCE_ROOT = "Elverex.AnyMap.Resources.";

        /// <summary>
        /// C# runs this once, before the first use of any member, so EnableAppResources is called
        /// before the shared helper is first reached through this class.
        /// </summary>
        static ResourceFile()
        {
            Common.ResourceFile.EnableAppResources();
        }

        public static string GetHtmlContent(string fileName) => Common.ResourceFile.GetHtmlContent(fileName);
        public static StreamReader GetStreamReader(ResourcePath path, string fileName) => Common.ResourceFile.GetStreamReader(path, fileName);
        public static byte[] ReadByteArray(ResourcePath path, string fileName) => Common.ResourceFile.ReadByteArray(path, fileName);
        /// <summary>
        /// Images are embedded resources. For example "icon-map-red.png" resolves to
        /// "Elverex.AnyMap.Resources.Images.icon-map-red.png".
        /// </summary>
        public static ImageSource ReadImageSource(string fileName) => ImageSource.FromResource(LOCAL_RESOURCE_ROOT + "Images." + fileName);
        public static string ReadString(ResourcePath path, string fileName) => Common.ResourceFile.ReadString(path, fileName);
    }
}
