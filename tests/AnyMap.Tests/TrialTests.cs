/*
 * Tests the trial gate: a gated feature, or a count of track files or offline maps over the limit,
 * raises an alert offering the upgrade, and the check's task then yields false. Answering the
 * alert with the accept button also starts the store listing activity, which the tests detect
 * through the started activities. Counts may be passed in directly or counted from the GpxTracks
 * and OfflineMaps folders under the fixture's files path. Counts under the limit pass without
 * raising any alert.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Elverex.AnyMap;
using Xunit;
using Forms = Xamarin.Forms.Forms;

namespace AnyMap.Tests
{
    public class TrialTests : AppTest
    {
        public TrialTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Waits up to five seconds for the alert, checks its title and its two buttons, answers it
        /// with accept or cancel according to upgrade, and only then reads the check's result.
        /// </summary>
        private static bool Answer(Task<bool> check, bool upgrade, string title)
        {
            var alert = Forms.WaitForAlert(TimeSpan.FromSeconds(5));
            Assert.Equal(title, alert.Title);
            Assert.Equal(("UPGRADE NOW", "NOT YET"), (alert.Accept, alert.Cancel));
            Forms.AnswerAlert(upgrade);
            return check.Result;
        }

        private static bool StoreListingOpened => ActivityThread.StartedActivities.Any(i => i.Data?.ToString().StartsWith("market://details") == true);

        [Fact]
        public void TheTrialRefusesAFeatureAndOffersTheUpgrade()
        {
            Assert.False(Answer(Trial.FeatureCheckPassed("Offline maps"), true, "Feature not available"));
            Assert.True(StoreListingOpened);
        }

        [Fact]
        public void NotYetRefusesWithoutOpeningTheStore()
        {
            Assert.False(Answer(Trial.FeatureCheckPassed("Export"), false, "Feature not available"));
            Assert.False(StoreListingOpened);
        }

        [Fact]
        public void CountsUnderTheLimitPassWithoutAsking()
        {
            Assert.True(Trial.OfflineMapCountCheckPassed(Trial.MaximumOfflineMaps - 1).Result);
            Assert.True(Trial.TrackCountCheckPassed(Trial.MaximumTrackFiles - 1).Result);
            Assert.Empty(Forms.PendingAlerts);
        }

        [Fact]
        public void TheTrackFilesOfTheFolderAreCounted()
        {
            var folder = Path.Combine(Fixture.FilesPath, "GpxTracks");
            foreach (var name in new[] { "a.gpx", "b.GPX", "c.tcx", "d.gpx", "notes.txt" })
                File.WriteAllText(Path.Combine(folder, name), "");
            // Four of these files count as tracks: extensions match whatever their case, and
            // notes.txt is skipped. Four still pass without an alert.
            Assert.True(Trial.TrackCountCheckPassed().Result);

            // A fifth track file, e.tcx, takes the count over the limit. The check then asks, and
            // it fails once the offer is declined.
            File.WriteAllText(Path.Combine(folder, "e.tcx"), "");
            Assert.False(Answer(Trial.TrackCountCheckPassed(), false, "Trial limit exceeded"));
        }

        [Fact]
        public void TheOfflineMapsOfTheFolderAreCounted()
        {
            var folder = Path.Combine(Fixture.FilesPath, "OfflineMaps");
            foreach (var name in new[] { "a.anmt", "b.anmt", "c.anmt" })
                File.WriteAllText(Path.Combine(folder, name), "");

            // Three offline map files are already over the trial limit. Accepting the upgrade
            // opens the store listing, but the check still returns false.
            Assert.False(Answer(Trial.OfflineMapCountCheckPassed(), true, "Trial limit exceeded"));
            Assert.True(StoreListingOpened);
        }
    }
}
