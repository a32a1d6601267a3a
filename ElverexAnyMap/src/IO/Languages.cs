/*
 * Maps language display names to culture codes and back for English and German. Both lookups fall
 * back to English for any input they do not recognise.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elverex.AnyMap.IO
{
    public static class Languages
    {
        public const string English = "English";
        public const string German = "Deutsch";

        public const string EnglishCulture = "en-GB";
        public const string GermanCulture = "de-DE";

        private static readonly List<string> _languageList;

        static Languages()
        {
            _languageList = new List<string> { English, German };
        }
        /// <summary>
        /// The comparison is exact and case-sensitive, so "deutsch" or null gives "en-GB".
        /// </summary>
        public static string CultureFromName(string name)
        {
            if (name == German)
                return GermanCulture;
            return EnglishCulture;
        }
        /// <summary>
        /// Each call returns the same list instance built in the static constructor.
        /// </summary>
        public static List<string> List => _languageList;
        public static string NameFromCulture(string culture)
        {
            if (culture == GermanCulture)
                return German;
            return English;
        }
    }
}
