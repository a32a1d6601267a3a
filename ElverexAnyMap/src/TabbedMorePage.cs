using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// The tabs behind "More": the settings tab, selected when showSettings is true.
    /// </summary>
    public class TabbedMorePage : TabbedPage
    {
        public TabbedMorePage(bool showSettings)
        {
            Title = L.More___;

            var settingsPage = new SettingsTabPage();
            Children.Add(settingsPage);

            if (showSettings)
                CurrentPage = settingsPage;
        }
    }
}
