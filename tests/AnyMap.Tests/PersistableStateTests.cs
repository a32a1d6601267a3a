/*
 * Tests PersistableState's XML round trip: ToXmlString writes the values that are set, and
 * FromXmlString reads them into a fresh instance. The tests cover the date being cut to its day,
 * unset values that are not written, an extent without zoom, and a Features element missing
 * runonce.
 */
using System;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.IO;
using Xunit;

namespace AnyMap.Tests
{
    public class PersistableStateTests
    {
        [Fact]
        public void StateRoundTripsThroughXml()
        {
            // Sets every value; the date falls on a leap day and carries a time of day, which the
            // read drops.
            var state = new PersistableState
            {
                RunOnce = RunOnceFlags.DoneSwitchLanguagePrompt,
                TrialEndedDialogLastShown = new DateTime(2024, 2, 29, 15, 30, 0),
                GpxPath = "./GpxTracks/Walk.gpx",
                CurrentMapName = "Topo",
                CurrentMapIsOffline = true,
                CurrentMapExtent = new MapExtent { Centre = new Coordinate(12.5, 48.25), Resolution = 152.87, Zoom = 10.5 },
            };

            var read = new PersistableState();
            read.FromXmlString(state.ToXmlString());

            Assert.Equal(RunOnceFlags.DoneSwitchLanguagePrompt, read.RunOnce);
            // Only the day is kept.
            Assert.Equal(new DateTime(2024, 2, 29), read.TrialEndedDialogLastShown);
            Assert.Equal("./GpxTracks/Walk.gpx", read.GpxPath);
            Assert.Equal("Topo", read.CurrentMapName);
            Assert.True(read.CurrentMapIsOffline);
            // The extent's centre keeps X and Y in order.
            Assert.Equal((12.5, 48.25), (read.CurrentMapExtent.Centre.X, read.CurrentMapExtent.Centre.Y));
            Assert.Equal((152.87, 10.5), (read.CurrentMapExtent.Resolution, read.CurrentMapExtent.Zoom));
        }

        [Fact]
        public void AbsentValuesReadAsUnset()
        {
            var state = new PersistableState { CurrentMapName = "Online" };
            var xml = state.ToXmlString();

            // The unset date and the false offline flag leave no attribute in the XML.
            Assert.DoesNotContain("tedLastShown", xml);
            Assert.DoesNotContain("isOffline", xml);
            var read = new PersistableState();
            read.FromXmlString(xml);

            // Missing values read back as None, null or false.
            Assert.Equal(RunOnceFlags.None, read.RunOnce);
            Assert.Null(read.TrialEndedDialogLastShown);
            Assert.Null(read.GpxPath);
            Assert.False(read.CurrentMapIsOffline);
            Assert.Null(read.CurrentMapExtent);
        }

        [Fact]
        public void AnExtentWithoutZoomReadsZoomZero()
        {
            var read = new PersistableState();
            // The centre text "1.5,2" gives X and Y, and the Extent has no zoom attribute.
            read.FromXmlString(@"<State><Features runonce=""0"" /><Map name=""A""><Extent centre=""1.5,2"" resolution=""3"" /></Map></State>");

            Assert.Equal(0, read.CurrentMapExtent.Zoom);
            Assert.Equal(3, read.CurrentMapExtent.Resolution);
        }

        [Fact]
        public void FeaturesWithoutRunOnceAreRefused()
        {
            // A Features element without runonce throws ArgumentNullException instead of reading
            // as None.
            Assert.Throws<ArgumentNullException>(() => new PersistableState().FromXmlString("<State><Features /></State>"));
        }
    }
}
