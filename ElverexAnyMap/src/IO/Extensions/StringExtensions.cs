/*
 * Filters a sequence of paths by semicolon-separated "*suffix" patterns and returns the bare file
 * names of the matches. Matching ignores case because both sides are upper-cased invariantly.
 * ApplySearchPattern prepares the patterns and passes the suffix test to EndsWithAny.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Elverex.AnyMap.IO.Extensions
{
    public static class StringExtensions
    {
        public static IEnumerable<string> ApplySearchPattern(this IEnumerable<string> values, string searchPattern)
        {
            if (!string.IsNullOrEmpty(searchPattern))
            {
                var upperPatterns = searchPattern.ToUpperInvariant().Split(new char[] { ';' });
                for (var i = 0; i < upperPatterns.Length; i++)
                {
                    // Every segment must start with "*". "*.gpx;*.kml" becomes suffixes ".GPX" and
                    // ".KML", but "a*.gpx", or the empty segment left by a trailing ";", throws.
                    if (upperPatterns[i].StartsWith("*"))
                    {
                        upperPatterns[i] = upperPatterns[i].Substring(1);
                    }
                    else
                    {
                        throw new ArgumentException("Unsupported search pattern");
                    }
                }
                return values.Where(v => EndsWithAny(v.ToUpperInvariant(), upperPatterns)).Select(v => Path.GetFileName(v));
            }
            else
            {
                // A null or empty pattern returns the input as given, with directory parts kept.
                return values;
            }
        }
        public static bool EndsWithAny(this string text, IEnumerable<string> values)
        {
            foreach (var value in values)
            {
                if (text.EndsWith(value))
                    return true;
            }
            return false;
        }
    }

}
