/*
 * Builds a scrolling page that lists every .log file in the log folder, in the order
 * Utility.SortFileNames leaves them, each as a bold name label followed by a label with the file's
 * whole text.
 */
using System.IO;
using Elverex.AnyMap.Common.IO;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Shows each log file of ./LogFiles with its content.
    /// </summary>
    public class LogFilesPage : ContentPage
    {
        public LogFilesPage()
        {
            Title = "Log files";

            var layout = new StackLayout { Padding = new Thickness(10) };

            var files = DirectoryX.GetFiles(FilePaths.LogFiles, "*.log");
            Utility.SortFileNames(files);

            foreach (var file in files)
            {
                // GetFiles returns bare names, so the folder is prefixed again to open each file.
                using (var reader = new StreamReader(FileX.OpenRead(FilePaths.LogFiles + "/" + file)))
                {
                    layout.Children.Add(new Label { Text = file, FontAttributes = FontAttributes.Bold, FontSize = FontSizes.Standard });
                    layout.Children.Add(new Label { Text = reader.ReadToEnd(), FontSize = FontSizes.UnderStandard });
                }
            }

            Content = new ScrollView { Content = layout };
        }
    }
}
