using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    /// <summary>
    /// The user writes feedback; Send opens a mail to support with the text.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveFeedbackPage : ContentPage
    {
        private const string SUPPORT_ADDRESS = "support@mapsupport.example";

        public LeaveFeedbackPage()
        {
            InitializeComponent();
        }

        private async void Send_Clicked(object sender, EventArgs e)
        {
            App.Current.PlatformService.NavigateToUrl("mailto:" + SUPPORT_ADDRESS + "?subject=Feedback&body=" + Uri.EscapeDataString(FeedbackEditor.Text ?? ""));
            await Navigation.PopAsync(true);
        }
    }
}
