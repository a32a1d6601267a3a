/*
 * A feedback popup whose three tap handlers slide the parent PopupLayout out, then replace this
 * view with a rating or feedback panel for a positive or negative answer and slide it back in.
 */
using System;
using Elverex.AnyMap;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Elverex.AnyMap
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class FeedbackFlyinView : ContentView
	{

		public FeedbackFlyinView ()
		{


			InitializeComponent ();
			// The labels exist only after InitializeComponent, so the colour from settings is
			// applied here.
			CloseLabel.TextColor = NotSoGoodLabel.TextColor = GreatLabel.TextColor = App.Current.Settings.Colours.DialogTextButton;
		}


		async void OnCloseTapped(object sender, EventArgs e)
		{
			// Requires this view to sit directly inside a PopupLayout; any other parent makes the
			// cast throw.
			var  layout = (PopupLayout)this.Parent;
			await layout.SlideOut ();
		}

		async void OnGreatTapped(object sender, EventArgs e)
		{
			var  layout = (PopupLayout)this.Parent;
			await layout.SlideOut ();

			
			// Runs only after the slide-out finishes, so this view is removed and the replacement
			// shown while the layout is hidden.
			layout.Children.Clear ();
			layout.Children.Add(new RatingFlyinView{BackgroundColor = Color.White});
			await layout.SlideDown ();
		}

		async void OnNotSoGoodTapped(object sender, EventArgs e)
		{
			var  layout = (PopupLayout)this.Parent;
			await layout.SlideOut ();

			layout.Children.Clear ();
			layout.Children.Add(new LeaveFeedbackFlyinView{BackgroundColor = Color.White});
			await layout.SlideDown ();
		}


	}
}
