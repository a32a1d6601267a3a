/*
 * Handles taps on a popup that asks the user to rate the app: every choice slides the hosting
 * PopupLayout out, "Never" also moves the next prompt date and saves settings, and "Yes" then
 * opens the store listing.
 */
using Elverex.AnyMap.IO;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class RatingFlyinView : ContentView
    {
        public RatingFlyinView()
        {
            InitializeComponent();
            YesLabel.TextColor = NotNowLabel.TextColor = NeverLabel.TextColor = CloseLabel.TextColor = App.Current.Settings.Colours.DialogTextButton;
        }


        private async void OnCloseTapped(object sender, EventArgs e)
        {
            // Parent must be a PopupLayout, or this cast throws.
            await ((PopupLayout)Parent).SlideOut(); }


        private async void OnNeverTapped(object sender, EventArgs e)
        {
            AppSettings settings = App.Current.Settings;
            // With a never interval of 365 and a prompt interval of 30, the next prompt falls 335
            // days after today.
            settings.NextRatingPromptDate = DateTime.Now.Date.AddDays(settings.RatingPromptNeverInterval - settings.RatingPromptInterval);
            settings.ToAppSettingsXmlFile();

            await ((PopupLayout)Parent).SlideOut();
        }

        private async void OnYesTapped(object sender, EventArgs e)
        {
            await ((PopupLayout)Parent).SlideOut();

            // This runs only after the slide-out animation has finished.
            App.Current.PlatformService.NavigateToStoreListing();
        }
    }
}
