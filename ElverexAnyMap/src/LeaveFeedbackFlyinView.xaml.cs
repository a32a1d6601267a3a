/*
 * Shows a rating prompt in a popup; each tap handler slides the parent popup out, "never" first
 * pushes back the next prompt date and saves settings, and "yes" then opens the feedback page.
 */
using System;
using Elverex.AnyMap.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveFeedbackFlyinView : ContentView
    {
        public LeaveFeedbackFlyinView()
        {
            InitializeComponent();

            // All four option labels take the dialog button colour from the current settings.
            this.NotNowLabel.TextColor = this.YesLabel.TextColor = this.NeverLabel.TextColor = this.CloseLabel.TextColor = App.Current.Settings.Colours.DialogTextButton;
        }

        async void OnCloseTapped(object sender, EventArgs e)
        {
            // The cast throws if the view is not hosted directly in a PopupLayout.
            var layout = (PopupLayout)this.Parent;
            await layout.SlideOut();
        }

        async void OnNeverTapped(object sender, EventArgs e)
        {
            var settings = App.Current.Settings;
            // Next date is today plus the never interval minus the normal interval, e.g. 365 and
            // 30 give today plus 335 days.
            settings.NextRatingPromptDate = DateTime.Now.Date.AddDays(settings.RatingPromptNeverInterval - settings.RatingPromptInterval);
            settings.ToAppSettingsXmlFile();

            var layout = (PopupLayout)this.Parent;
            await layout.SlideOut();
        }

        async void OnYesTapped(object sender, EventArgs e)
        {
            var layout = (PopupLayout)this.Parent;
            await layout.SlideOut();
            // The feedback page is pushed only after the popup has finished sliding out.
            await this.Navigation.PushAsync2(new LeaveFeedbackPage(), true);
        }
    }
}
