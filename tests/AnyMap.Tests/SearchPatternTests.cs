/*
 * Checks the ApplySearchPattern extension on a list of paths. A semicolon-separated list of
 * star-led suffix patterns filters the paths without regard to case and yields bare file names. An
 * empty or null pattern returns the paths unchanged.
 */
using System;
using System.Linq;
using Elverex.AnyMap.IO.Extensions;
using Xunit;

namespace AnyMap.Tests
{
    public class SearchPatternTests
    {
        private static readonly string[] Files = { "/data/GpxTracks/Walk.GPX", "/data/GpxTracks/Ride.tcx", "/data/GpxTracks/notes.txt", "Run.gpx" };

        [Fact]
        public void PatternsMatchSuffixesIgnoringCaseAndGiveBareNames()
        {
            // Results keep the order of Files, not of the pattern list; notes.txt matches neither
            // suffix, while "*" keeps every name.
            Assert.Equal(new[] { "Walk.GPX", "Ride.tcx", "Run.gpx" }, Files.ApplySearchPattern("*.gpx;*.TCX"));
            Assert.Equal(new[] { "Walk.GPX", "Ride.tcx", "notes.txt", "Run.gpx" }, Files.ApplySearchPattern("*"));
        }

        [Fact]
        public void NoPatternKeepsThePaths()
        {
            Assert.Equal(Files, Files.ApplySearchPattern(""));
            Assert.Equal(Files, Files.ApplySearchPattern(null));
        }

        [Fact]
        public void PatternsMustStartWithAStar()
        {
            // ToList enumerates the result, so the ArgumentException surfaces inside the lambda
            // even if the check happens lazily; the empty part after a trailing semicolon also
            // lacks the leading star.
            Assert.Throws<ArgumentException>(() => Files.ApplySearchPattern("*.gpx;tcx").ToList());
            Assert.Throws<ArgumentException>(() => Files.ApplySearchPattern("*.gpx;").ToList());
        }
    }
}
