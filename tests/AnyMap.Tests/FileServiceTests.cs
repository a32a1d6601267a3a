/*
 * Exercises the app's FileX and DirectoryX helpers on the fixture's files folder. Paths starting
 * with "./" land under Fixture.FilesPath, which the direct File.ReadAllText check confirms. Files
 * are written through FileX.Create or FileX.Open and read through FileX.OpenRead, so both ends go
 * through the helpers' path handling. Other tests cover unique naming, sharing a file with a send
 * intent, and the exceptions thrown for missing paths.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Elverex.AnyMap.Common.IO;
using Xunit;

namespace AnyMap.Tests
{
    public class FileServiceTests : AppTest
    {
        public FileServiceTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Goes through FileX.Create so the path is resolved the way the app resolves it; disposing
        /// the writer also disposes the stream, which flushes the text.
        /// </summary>
        private static void Write(string path, string text)
        {
            using (var writer = new StreamWriter(FileX.Create(path)))
                writer.Write(text);
        }

        private static string Read(string path)
        {
            using (var reader = new StreamReader(FileX.OpenRead(path)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void FilesAndFoldersLiveInTheFilesFolder()
        {
            Write("./GpxTracks/Walk.gpx", "walk");
            // Appends to the file just written, so it reads "walk on"; the copy below is taken
            // after this step and so carries both parts.
            using (var writer = new StreamWriter(FileX.Open("./GpxTracks/Walk.gpx", FileMode.Append)))
                writer.Write(" on");
            FileX.Copy("./GpxTracks/Walk.gpx", "./GpxTracks/Ride.TCX");
            Write("./GpxTracks/notes.txt", "");

            Assert.Equal("walk on", File.ReadAllText(Path.Combine(Fixture.FilesPath, "GpxTracks", "Walk.gpx")));
            Assert.Equal("walk on", Read("./GpxTracks/Ride.TCX"));
            // The filter holds two patterns split by a semicolon, and "Ride.TCX" matching "*.tcx"
            // shows the match ignores case; notes.txt is left out. The names are sorted because
            // the test does not rely on listing order.
            Assert.Equal(new[] { "Ride.TCX", "Walk.gpx" }, DirectoryX.GetFiles("./GpxTracks", "*.gpx;*.tcx").OrderBy(n => n));
            DirectoryX.CreateDirectory(FilePaths.Temp);
            // The folder is expected to already hold LogFiles, MapSources and OfflineMaps next to
            // the two folders this test touches.
            Assert.Equal(new[] { "GpxTracks", "LogFiles", "MapSources", "OfflineMaps", "Temp" }, DirectoryX.GetDirectories(".").OrderBy(n => n));

            FileX.Delete("./GpxTracks/Walk.gpx");
            Assert.False(FileX.Exists("./GpxTracks/Walk.gpx"));
            // Deleting a file leaves its folder in place.
            Assert.True(DirectoryX.Exists("./GpxTracks"));
            Assert.False(DirectoryX.Exists("./none"));
        }

        [Fact]
        public void UniqueNamesCountUpAndLowerTheExtension()
        {
            // With no clash the name is kept and only its extension is lowered: "Track.GPX"
            // becomes "Track.gpx".
            Assert.Equal("Track.gpx", FileX.Uniqueify("./GpxTracks", "Track.GPX"));

            Write("./GpxTracks/Track.gpx", "");
            Write("./GpxTracks/Track (2).gpx", "");
            // "Track.gpx" and "Track (2).gpx" are both taken, so the count moves on to 3.
            Assert.Equal("Track (3).gpx", FileX.Uniqueify("./GpxTracks", "Track.GPX"));
        }

        [Fact]
        public void SharingOffersTheFile()
        {
            Write("./Share.gpx", "");
            FileX.Share("./Share.gpx");

            var intent = ActivityThread.StartedActivities.Last();
            Assert.Equal(Intent.ActionSend, intent.Action);
            // The intent carries a file URI built from the full path of the shared file.
            Assert.Equal("file://" + Path.Combine(Path.GetFullPath(Fixture.FilesPath), "Share.gpx"), intent.Data.ToString());
        }

        [Fact]
        public void AMissingFileCannotBeRead()
        {
            Assert.Throws<FileNotFoundException>(() => FileX.OpenRead("./none.gpx"));
            Assert.Throws<DirectoryNotFoundException>(() => DirectoryX.GetFiles("./none", "*.gpx"));
        }
    }
}
