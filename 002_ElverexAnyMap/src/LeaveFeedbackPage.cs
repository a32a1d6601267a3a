using System;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// The user writes feedback; Send opens a mail to support with the text.
    /// </summary>
    public class LeaveFeedbackPage : ContentPage
    {
        private const string SUPPORT_ADDRESS = "support@mapsupport.example";

        private readonly Editor _feedback;

        public LeaveFeedbackPage()
        {
            Title = "Feedback";

            _feedback = new Editor { HeightRequest = 200 };

            var sendButton = new Button { Text = "Send", Style = (Style)Application.Current.Resources["dialog-button"] };
            sendButton.Clicked += OnSendClicked;

            Content = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    new Label { Text = "What would make the app better for you?", FontSize = FontSizes.Standard },
                    _feedback,
                    sendButton,
                }
            };
        }

        private async void OnSendClicked(object sender, EventArgs e)
        {
            App.Current.PlatformService.NavigateToUrl("mailto:" + SUPPORT_ADDRESS + "?subject=Feedback&body=" + Uri.EscapeDataString(_feedback.Text ?? ""));
            await Navigation.PopAsync(true);
        }
    }
}
