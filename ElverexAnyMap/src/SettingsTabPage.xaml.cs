/*
 * Binds the app's settings object to this page's pickers and switches, and writes them back when
 * the page is left. The constructor fills each control from App.Current.Settings.
 * OnPageDisappearing later maps the selected indexes back to setting values and saves the whole
 * object with ToAppSettingsXmlFile. Language is the exception: it is applied at once by the
 * picker's handler through App.Current.SetCulture, not on disappearing. Viewing logs only
 * navigates.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.IO;

namespace Elverex.AnyMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsTabPage : ContentPage
	{
		public SettingsTabPage()
		{
			// InitializeComponent has to run first, because it creates the named controls that
			// LoadControls fills.
			InitializeComponent();
			// The handler is attached only after loading, so filling the controls cannot trigger a
			// save. Saving happens every time the page disappears, including when another page is
			// pushed over it.
			LoadControls();
			Disappearing += OnPageDisappearing;
		}
		/// <summary>
		/// Each picker's item order must match the index mapping in OnPageDisappearing. Values not
		/// offered by a picker are shown as its nearest or default entry.
		/// </summary>
		void LoadControls()
		{
			var appSettings = App.Current.Settings;

			// Language
			// The language row is shown only when localization is enabled; otherwise the picker
			// stays empty and hidden.
			if (App.Current.Settings.IsLocalizationEnabled)
			{
				foreach(var lang in Languages.List)
				{
					LanguagePicker.Items.Add(lang);
				}
				// Setting the index raises OnLanguageSelectedIndexChanged, which does nothing
				// because the culture is unchanged. A culture not in the list shows as English.
				LanguagePicker.SelectedIndex = Languages.List.IndexOf(Languages.NameFromCulture(App.Current.Settings.Culture));
				LanguageLabel.IsVisible = LanguagePicker.IsVisible = true;
			}

			// Units
			UnitsPicker.Items.Add(L.T("Metric"));
			UnitsPicker.Items.Add(L.T("Imperial"));
			UnitsPicker.Items.Add(L.T("US"));
			UnitsPicker.SelectedIndex = appSettings.DisplayUnits == DisplayUnits.Imperial ? 1 :
				appSettings.DisplayUnits == DisplayUnits.US ? 2 : 0;

			// Coordinate format
			CoordinateFormatPicker.Items.Add(L.T("Degrees"));
			CoordinateFormatPicker.Items.Add(L.T("Degrees, Minutes"));
			CoordinateFormatPicker.Items.Add(L.T("Degrees, Minutes, Seconds"));
			CoordinateFormatPicker.SelectedIndex = (appSettings.CoordinateFormat == CoordinateFormats.DegreesMinutes) ? 1 :
				(appSettings.CoordinateFormat == CoordinateFormats.DegreesMinutesSeconds) ? 2 : 0;

			// Track width
			TrackWidthPicker.Items.Add(L.T("Narrow"));
			TrackWidthPicker.Items.Add(L.T("Medium (default)"));
			TrackWidthPicker.Items.Add(L.T("Wide"));
			// Only 2 and 5 map to Narrow and Wide, and any other width shows as Medium. For
			// example, a stored width of 4 shows Medium and is saved back as 3.
			TrackWidthPicker.SelectedIndex = (appSettings.GpxTrackWidth == 2) ? 0 :
				(appSettings.GpxTrackWidth == 5) ? 2 : 1;

			// Track colour
			TrackColourPicker.Items.Add(L.T("Black"));
			TrackColourPicker.Items.Add(L.T("Red"));
			TrackColourPicker.Items.Add(L.T("Blue"));
			TrackColourPicker.Items.Add(L.T("Green"));
			TrackColourPicker.SelectedIndex = (appSettings.GpxTrackColour == GpxTrackColour.Red) ? 1 :
				(appSettings.GpxTrackColour == GpxTrackColour.Blue) ? 2 :
					(appSettings.GpxTrackColour == GpxTrackColour.Green) ? 3 : 0;

			// Compass size
			CompassSizePicker.Items.Add(L.T("Small"));
			CompassSizePicker.Items.Add(L.T("Large"));
			// This is a threshold, not an exact match: a stored size of 50 shows Large and is
			// saved back as 60, while 40 or less shows Small and is saved as 40.
			CompassSizePicker.SelectedIndex = (appSettings.CompassSize > 40) ? 1 : 0;

			// Compass style
			CompassStylePicker.Items.Add(L.T("Rotating needle"));
			CompassStylePicker.Items.Add(L.T("Rotating dial"));
			CompassStylePicker.SelectedIndex = (appSettings.CompassStyle == CompassStyles.RotatingDial) ? 1 : 0;

			// Viewport scale
			ViewportScalePicker.Items.Add(L.T("Default (100%)"));
			ViewportScalePicker.Items.Add(L.T("Large (125%)"));
			// Any scale above 1.0 shows as Large, and on save it becomes exactly 1.25.
			ViewportScalePicker.SelectedIndex = (appSettings.MapViewportScale > 1.0 ? 1 : 0);

			OnMapBackSwitch.IsToggled = appSettings.ShowMapBackButton;
			OnMapZoomSwitch.IsToggled = appSettings.ShowMapZoomButtons;

			if (!App.Current.Settings.CanAccessCompass)
			{
				// The pickers keep their loaded selection while disabled, and OnPageDisappearing
				// still writes their values back.
				CompassStylePicker.IsEnabled =
					CompassSizePicker.IsEnabled = false;
			}

			// Debugging
			//This is all basic for debug users:
			if (appSettings.DebugMode)
			{
				// When debug mode is off, none of these switches is set here, and each logging
				// flag is forced to false on save.
				DebugModeSwitch.IsToggled = DebugOptions.IsVisible = true;
				DebugSwitch.IsToggled = appSettings.IsDebugLoggingEnabled;
				ErrorSwitch.IsToggled = appSettings.IsErrorLoggingEnabled;
				FatalSwitch.IsToggled = appSettings.IsFatalLoggingEnabled;
				InfoSwitch.IsToggled = appSettings.IsInfoLoggingEnabled;
				WarnSwitch.IsToggled = appSettings.IsWarnLoggingEnabled;
			}
		}
		async void OnLanguageSelectedIndexChanged(object sender, EventArgs args)
		{
			// Languages.CultureFromName converts the displayed name back to a culture for
			// comparison with the stored one.
			var newCulture = Languages.CultureFromName(LanguagePicker.Items[LanguagePicker.SelectedIndex]);
			// Resetting the picker after a declined switch raises this handler again, and this
			// check stops it from prompting a second time.
			// Set new language
			if (newCulture != App.Current.Settings.Culture)
			{
				bool proceed;
				// Notify German language is new...
				if (newCulture == Languages.GermanCulture)
				{
					var currentCulture = App.Current.Settings.Culture;
					// The German strings are loaded before the prompt is shown, so the alert is
					// built with them. If the user declines, the previous culture's strings are
					// reloaded below.
					L.Load(newCulture);
					proceed = await DisplayAlert(L.German_language_BETA,
						L.T("German language support is being added. This is in beta and not all translations are yet complete. Would you like to continue and switch language to German?"),
						L.YES_PLEASE, L.NOT_YET);
					if(proceed)
					{
						await DisplayAlert(L.German_language_BETA,
							L.T("If you wish, you can help contribute by contacting support@mapsupport.example. All support appreciated. Thank you!"),
							L.GOT_IT);
						// This flag is set only when German is accepted. Other languages switch
						// without any prompt and leave it unchanged.
						App.Current.RunOnce |= RunOnceFlags.DoneSwitchLanguagePrompt;
					}
					else
					{
						L.Load(currentCulture);
						LanguagePicker.SelectedIndex = Languages.List.IndexOf(Languages.NameFromCulture(currentCulture));
					}
				}
				else
				{
					proceed = true;
				}
				if (proceed)
				{
					// Switch language
					App.Current.SetCulture(newCulture);
					LanguagePicker.IsEnabled = false;
					// The culture has already been changed, and the picker is disabled, before
					// TabbedMorePage is pushed without animation. That push also raises
					// Disappearing, which saves the other settings.
					await Navigation.PushAsync(new TabbedMorePage(true), false);
				}
			}
		}
		void OnPageDisappearing(object sender, EventArgs e)
		{
			var settings = App.Current.Settings;

			// Units
			settings.DisplayUnits = UnitsPicker.SelectedIndex == 1 ? DisplayUnits.Imperial :
				UnitsPicker.SelectedIndex == 2 ? DisplayUnits.US : DisplayUnits.Metric;

			// Coordinate format
			settings.CoordinateFormat = (CoordinateFormatPicker.SelectedIndex == 1) ? CoordinateFormats.DegreesMinutes :
				(CoordinateFormatPicker.SelectedIndex == 2) ? CoordinateFormats.DegreesMinutesSeconds : CoordinateFormats.Degrees;

			// Track width
			settings.GpxTrackWidth = (TrackWidthPicker.SelectedIndex == 0) ? 2 :
				(TrackWidthPicker.SelectedIndex == 2) ? 5 : 3;

			// Track colour
			settings.GpxTrackColour = (TrackColourPicker.SelectedIndex == 1) ? GpxTrackColour.Red :
				(TrackColourPicker.SelectedIndex == 2) ? GpxTrackColour.Blue :
				(TrackColourPicker.SelectedIndex == 3) ? GpxTrackColour.Green : GpxTrackColour.Black;
			// Compass size
			settings.CompassSize = (CompassSizePicker.SelectedIndex == 1) ? 60 : 40;
			// Compass style
			settings.CompassStyle = (CompassStylePicker.SelectedIndex == 1) ? CompassStyles.RotatingDial : CompassStyles.RotatingNeedle;
			// Viewport scale
			settings.MapViewportScale = ViewportScalePicker.SelectedIndex == 1 ? 1.25 : 1.0;

			settings.ShowMapBackButton = OnMapBackSwitch.IsToggled;
			settings.ShowMapZoomButtons = OnMapZoomSwitch.IsToggled;

			// Debugging
			//This is all basic for debug users:
			settings.DebugMode = DebugModeSwitch.IsToggled;
			// Each logging flag is stored only while debug mode is on, so turning debug mode off
			// clears all five flags, whatever their switches show.
			settings.IsDebugLoggingEnabled = settings.DebugMode ? DebugSwitch.IsToggled : false;
			settings.IsErrorLoggingEnabled = settings.DebugMode ? ErrorSwitch.IsToggled : false;
			settings.IsFatalLoggingEnabled = settings.DebugMode ? FatalSwitch.IsToggled : false;
			settings.IsInfoLoggingEnabled = settings.DebugMode ? InfoSwitch.IsToggled : false;
			settings.IsWarnLoggingEnabled = settings.DebugMode ? WarnSwitch.IsToggled : false;

			// Save all changes
			settings.ToAppSettingsXmlFile();
		}

		async void OnViewLogs(object sender, EventArgs e)
		{
			// The push runs inside Guard.LogOnExceptionAsync, labelled with this handler's name,
			// because an async void handler would otherwise pass an exception straight to the
			// caller's context.
			await Guard.LogOnExceptionAsync("SettingsTabPage.OnViewLogs", async () =>
			{
				await Navigation.PushAsync2(new LogFilesPage(), true);
			});

		}
	}
}
