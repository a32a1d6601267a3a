using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Device services the shared code asks of the platform (ElverexAnyMapDroid's PlatformService on Android).
    /// </summary>
    public interface IPlatformService
    {
        bool HasAccelerometer { get; }
        bool HasGps { get; }
        bool HasMagnetometer { get; }
        Common.Platform Platform { get; }
        string PlatformVersion { get; }

        void NavigateToStoreListing();
        void NavigateToUrl(string url);
        void PlayKeyboardClick();
        /// <summary>
        /// A one-shot location request; the fix reaches tracker.OnLocationRetrieved.
        /// </summary>
        void RequestCurrentLocation(LocationTracker tracker, bool gpsOnly);
        /// <summary>
        /// Asks the user when the permission is not yet granted; true when it is granted.
        /// </summary>
        Task<bool> RequestPermissionAsync(Permissions permission);
        /// <summary>
        /// A popup menu at the anchor; choosing an item runs its command.
        /// </summary>
        void ShowMenu(IEnumerable<MenuItem> menuItems, View anchor);
        void ShowModalBackButton();
    }
}
