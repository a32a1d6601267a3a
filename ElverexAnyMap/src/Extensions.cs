using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    public static class Extensions
    {
        /// <summary>
        /// Numbers in files and URLs always use "." as the decimal separator.
        /// </summary>
        public static string ToStringInvariant(this double value) => value.ToString(CultureInfo.InvariantCulture);

        public static string ToStringInvariant(this double value, string format) => value.ToString(format, CultureInfo.InvariantCulture);

        /// <summary>
        /// Null stays null.
        /// </summary>
        public static string ToStringInvariant(this double? value) => value?.ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Pushes the page unless a page of its type is already on top, so a second tap before
        /// the first push ends does not open it twice.
        /// </summary>
        public static async Task PushAsync2(this INavigation navigation, Page page, bool animated)
        {
            var stack = navigation.NavigationStack;
            if (stack.Count > 0 && stack[stack.Count - 1].GetType() == page.GetType())
                return;

            await navigation.PushAsync(page, animated);
        }
    }
}
