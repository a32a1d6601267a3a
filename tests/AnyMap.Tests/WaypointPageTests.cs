/*
 * Drives the waypoint properties page on top of the app's main navigation. A location is shown as
 * formatted latitude, longitude and altitude labels. Save stays enabled only while the trimmed
 * name is non-blank, and text longer than 120 characters is undone. Saving appends the waypoint to
 * the recording track, writes Current.gpx2 and pops the page, while Cancel pops the page without
 * writing anything. The tests wait until the navigation stack is back to one page, because the
 * page closes itself asynchronously.
 */
using System.IO;
using System.Linq;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class WaypointPageTests : AppTest
    {
        public WaypointPageTests(AppFixture fixture) : base(fixture)
        {
        }

        private INavigation Navigation => App.MainPage.Navigation;

        /// <summary>Opens the page the way its caller would, over the settings tab.</summary>
        private GpxWaypointPropertiesPage Open(double? altitude)
        {
            // Coordinate takes longitude first, then latitude, as the labels asserted below show.
            var page = new GpxWaypointPropertiesPage(new Location(new Coordinate(-0.1275, 51.5072), altitude, null));
            // Waits for the push so that the page is in place before any assertion.
            Navigation.PushAsync(page).Wait();
            return page;
        }

        /// <summary>
        /// Finds the one button with that text anywhere in the page and raises its Clicked event.
        /// Single throws if there is no such button or more than one.
        /// </summary>
        private void Tap(Page page, string button) => page.Descendants().OfType<Button>().Single(b => b.Text == button).SendClicked();

        [Fact]
        public void SaveAppendsTheWaypointToTheCurrentTrackAndCloses()
        {
            // Restarts the app with a settings file that selects degrees, minutes and seconds for
            // coordinates.
            Fixture.Start(folder => File.WriteAllText(Path.Combine(folder, "AppSettings.xml"), "<Settings coordinateFormat=\"DegreesMinutesSeconds\" />"));
            var page = Open(35.4);
            // 0.5072 × 60 = 30.432 minutes, and 0.432 × 60 = 25.92 seconds.
            Assert.Equal("51° 30' 25.92\"", page.FindByName<Label>("Latitude").Text);
            Assert.Equal("-0° 7' 39\"", page.FindByName<Label>("Longitude").Text);
            // The label shows 35.4 rounded to 35m, but the saved elevation keeps 35.4.
            Assert.Equal("35m", page.FindByName<Label>("Altitude").Text);

            // The spaces around the name are trimmed when it is saved.
            page.FindByName<Entry>("WaypointName").Text = " Summit ";
            page.FindByName<Entry>("WaypointDescription").Text = "cairn";
            Tap(page, "Save");

            // Back to one page means the page closed itself after saving.
            AppFixture.WaitFor(() => Navigation.NavigationStack.Count == 1);
            var waypoint = App.TrackRecorder.CurrentTrack.Waypoints.Single();
            Assert.Equal(("Summit", "cairn", 35.4), (waypoint.Name, waypoint.Description, waypoint.Elevation));
            var gpx = Fixture.ReadFile("GpxTracks/Current.gpx2");
            Assert.Contains("<name>Summit</name>", gpx);
            Assert.Contains("51.5072", gpx);
        }

        [Fact]
        public void WithoutAltitudeTheRowIsHiddenAndCancelClosesWithoutSaving()
        {
            var page = Open(null);
            var grid = page.FindByName<Grid>("LocationGrid");
            // Without an altitude its row collapses to zero height, while row 1 keeps its height
            // of 20.
            Assert.Equal(0, grid.RowDefinitions[2].Height.Value);
            Assert.Equal(20, grid.RowDefinitions[1].Height.Value);
            Assert.Null(page.FindByName<Label>("Altitude").Text);
            Assert.Equal("51.5072°", page.FindByName<Label>("Latitude").Text);

            Tap(page, "Cancel");
            AppFixture.WaitFor(() => Navigation.NavigationStack.Count == 1);
            // Cancel leaves no recording file behind.
            Assert.False(File.Exists(Path.Combine(Fixture.FilesPath, "GpxTracks", "Current.gpx2")));
        }

        [Fact]
        public void SaveIsEnabledOnlyWithANonBlankName()
        {
            var page = Open(null);
            var save = page.FindByName<Button>("SaveButton");
            Assert.False(save.IsEnabled);

            page.FindByName<Entry>("WaypointDescription").Text = "cairn";
            Assert.False(save.IsEnabled);
            // A name of spaces only counts as blank.
            page.FindByName<Entry>("WaypointName").Text = "   ";
            Assert.False(save.IsEnabled);
            page.FindByName<Entry>("WaypointName").Text = "A";
            Assert.True(save.IsEnabled);
            page.FindByName<Entry>("WaypointName").Text = "";
            Assert.False(save.IsEnabled);
        }

        [Fact]
        public void TextOver120CharactersIsReverted()
        {
            var page = Open(null);
            var name = page.FindByName<Entry>("WaypointName");
            var description = page.FindByName<Entry>("WaypointDescription");

            // Text pasted into an empty entry leaves it empty.
            description.Text = new string('d', 130);
            // Over-long text put into an empty entry is undone to null, not to an empty string.
            Assert.Null(description.Text);
            name.Text = new string('n', 120);
            name.Text = new string('n', 121);
            // Text of exactly 120 characters is accepted, and the 121-character value is undone
            // back to it.
            Assert.Equal(120, name.Text.Length);
            description.Text = "short";
            description.Text = new string('d', 130);
            Assert.Equal("short", description.Text);
            // The name still holds its 120 characters, so Save stays enabled.
            Assert.True(page.FindByName<Button>("SaveButton").IsEnabled);
        }
    }
}
