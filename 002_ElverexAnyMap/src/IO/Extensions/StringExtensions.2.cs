using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Elverex.AnyMap.IO.Extensions
{
    public static class StringExtensions
    {
        #region Public Methods

        /// <summary>
        /// Only "*suffix" patterns separated by ';' are supported, e.g. "*.mbtiles;*.xml". Matching
        /// ignores case, and results are reduced to file names.
        /// </summary>
        public static IEnumerable<string> ApplySearchPattern(this IEnumerable<string> values, string searchPattern)
        {
            if (!String.IsNullOrEmpty(searchPattern))
            {
                string[] upperPatterns = searchPattern.ToUpperInvariant().Split(';');
                for (int i = 0; i < upperPatterns.Length; i++)
                {
                    if (upperPatterns[i].StartsWith("*"))
                        upperPatterns[i] = upperPatterns[i].Substring(1);
                    else
                        throw new ArgumentException("Unsupported search pattern");
                }

                return values.Where(v => v.ToUpperInvariant().EndsWithAny(upperPatterns)).Select(v => Path.GetFileName(v));
            }
            else
                return values;
        }

        /// <summary>
        /// Comparison is culture sensitive and case sensitive, so callers pass values in the same
        /// case.
        /// </summary>
        public static bool EndsWithAny(this String text, IEnumerable<string> values)
        {
            foreach (string value in values)
            {
                if (text.EndsWith(value))
                    return true;
            }

            return false;
        }

        #endregion
    }
}
