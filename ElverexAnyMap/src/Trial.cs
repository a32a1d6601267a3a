/*
 * Enforces the trial edition's limits. For any edition other than Trial, each check returns true
 * at once. For Trial, a blocked check shows an alert on the page at the top of the navigation
 * stack and opens the store listing if the upgrade button is chosen. It returns false either way.
 * The count checks take a file count, or count the files in a folder themselves, and compare it
 * with the limits declared here.
 */
using System.Linq;
using System.Threading.Tasks;

using Elverex.AnyMap.Common.IO;

using Xamarin.Forms;

namespace Elverex.AnyMap
{
    public static class Trial
    {
        public const int MaximumDownloadSize = 50;
        public const int MaximumTrackFiles = 5;
        public const int MaximumOfflineMaps = 3;

        public static async Task<bool> FeatureCheckPassed(string feature)
        {
            if (App.Current.Settings.Edition == Common.Edition.Trial)
            {
                // DisplayAlert returns true when the first (accept) button is tapped; the button
                // texts come from L, so L.Load must have run.
                if (await App.Current.MainPage.Navigation.NavigationStack.Last().DisplayAlert("Feature not available", "This feature (" + feature + ") is only available in the full edition of ActiMap. Upgrade now to access the full benefits!", L.UPGRADE_NOW, L.NOT_YET))
                    App.Current.PlatformService.NavigateToStoreListing();
                // Still false after opening the store, so the caller never goes ahead with the
                // feature on this call.
                return false;
            }
            return true;
        }

        public static async Task<bool> OfflineMapCountCheckPassed() => await OfflineMapCountCheckPassed(DirectoryX.GetFiles("./OfflineMaps", "*.anmt").Length);
        /// <summary>
        /// The count is of maps already stored, so with the limit of 3, two maps pass and a third
        /// existing map blocks adding another.
        /// </summary>
        public static async Task<bool> OfflineMapCountCheckPassed(int count)
        {
            if (App.Current.Settings.Edition == Common.Edition.Trial)
            {
                // more than the maximum offline maps found
                if (count >= MaximumOfflineMaps)
                {
                    if (await App.Current.MainPage.Navigation.NavigationStack.Last().DisplayAlert("Trial limit exceeded", $"The maximum number of offline maps supported by the trial edition of ActiMap is {MaximumOfflineMaps}. You can delete an existing map to free space, or upgrade now for unlimited offline maps and to gain access to the other benefits!", L.UPGRADE_NOW, L.NOT_YET))
                        App.Current.PlatformService.NavigateToStoreListing();
                    return false;
                }
            }
            return true;
        }

        public static async Task<bool> TrackCountCheckPassed() => await TrackCountCheckPassed(DirectoryX.GetFiles("./GpxTracks", "*.gpx;*.tcx").Length);
        /// <summary>
        /// Same rule as for offline maps: five existing track files block a sixth.
        /// </summary>
        public static async Task<bool> TrackCountCheckPassed(int count)
        {
            if (App.Current.Settings.Edition == Common.Edition.Trial)
            {
                // more than the maximum track files found
                if (count >= MaximumTrackFiles)
                {
                    if (await App.Current.MainPage.Navigation.NavigationStack.Last().DisplayAlert("Trial limit exceeded", $"The maximum number of track files supported by the trial edition of ActiMap is {MaximumTrackFiles}. You can delete an existing file to free space, or upgrade now for unlimited files and to gain access to the other benefits!", L.UPGRADE_NOW, L.NOT_YET))
                        App.Current.PlatformService.NavigateToStoreListing();
                    return false;
                }
            }
            return true;
        }
    }
}
