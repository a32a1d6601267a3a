using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Languages = Elverex.AnyMap.IO.Languages;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsTabPage : ContentPage
    {
        public SettingsTabPage()
        {
            InitializeComponent();
            LoadControls();
            // Settings are written back only when the page disappears, so every picker is read in
            // OnPageDisappearing rather than on change.
            base.Disappearing += this.OnPageDisappearing;
        }

        /// <summary>
        /// Fills each picker and selects the entry matching the stored setting. The item order here
        /// must match the index checks in OnPageDisappearing.
        /// </summary>
        private void LoadControls()
        {
            AppSettings settings = App.Current.Settings;

            // Language
            var loadLanguages = App.Current.Settings.IsLocalizationEnabled;
            // The language row is shown only when localization is enabled; otherwise the picker
            // stays empty and hidden.
            if (loadLanguages)
            {
                foreach (string s in Languages.List)
                    LanguagePicker.Items.Add(s);
                // Setting SelectedIndex fires OnLanguageSelectedIndexChanged, but the culture
                // matches the stored one, so nothing switches. If the name is not in the list,
                // IndexOf gives -1 and nothing is selected.
                LanguagePicker.SelectedIndex = Languages.List.IndexOf(Languages.NameFromCulture(App.Current.Settings.Culture));
                LanguageLabel.IsVisible = LanguagePicker.IsVisible = true;
            }

            // Units
            UnitsPicker.Items.Add(L.T("Metric"));
            UnitsPicker.Items.Add(L.T("Imperial"));
            UnitsPicker.Items.Add(L.T("US"));
            UnitsPicker.SelectedIndex =
                settings.DisplayUnits == DisplayUnits.Imperial ? 1 :
                settings.DisplayUnits == DisplayUnits.US ? 2 : 0;

            // Coordinate format
            CoordinateFormatPicker.Items.Add(L.T("Degrees"));
            CoordinateFormatPicker.Items.Add(L.T("Degrees, Minutes"));
            CoordinateFormatPicker.Items.Add(L.T("Degrees, Minutes, Seconds"));
            CoordinateFormatPicker.SelectedIndex =
                settings.CoordinateFormat == CoordinateFormats.DegreesMinutes ? 1 :
                settings.CoordinateFormat == CoordinateFormats.DegreesMinutesSeconds ? 2 : 0;

            // Track width
            TrackWidthPicker.Items.Add(L.T("Narrow"));
            TrackWidthPicker.Items.Add(L.T("Medium (default)"));
            TrackWidthPicker.Items.Add(L.T("Wide"));
            // Stored widths are 2 (narrow), 3 (medium) and 5 (wide). Any other value shows as
            // Medium, and saving then stores 3.
            TrackWidthPicker.SelectedIndex =
                settings.GpxTrackWidth == 2 ? 0 :
                settings.GpxTrackWidth == 5 ? 2 : 1;

            // Track colour
            TrackColourPicker.Items.Add(L.T("Black"));
            TrackColourPicker.Items.Add(L.T("Red"));
            TrackColourPicker.Items.Add(L.T("Blue"));
            TrackColourPicker.Items.Add(L.T("Green"));
            TrackColourPicker.SelectedIndex =
                settings.GpxTrackColour == GpxTrackColour.Red ? 1 :
                settings.GpxTrackColour == GpxTrackColour.Blue ? 2 :
                settings.GpxTrackColour == GpxTrackColour.Green ? 3 : 0;
            
            // Compass size
            CompassSizePicker.Items.Add(L.T("Small"));
            CompassSizePicker.Items.Add(L.T("Large"));
            // Sizes above 40 show as Large; saving stores 60 for Large and 40 for Small. A stored
            // 50 therefore becomes 60 after the page closes.
            CompassSizePicker.SelectedIndex = settings.CompassSize > 40 ? 1 : 0;

            // Compass style
            CompassStylePicker.Items.Add(L.T("Rotating needle"));
            CompassStylePicker.Items.Add(L.T("Rotating dial"));
            CompassStylePicker.SelectedIndex = settings.CompassStyle == CompassStyles.RotatingDial ? 1 : 0;

            // Viewport scale
            ViewportScalePicker.Items.Add(L.T("Default (100%)"));
            ViewportScalePicker.Items.Add(L.T("Large (125%)"));
            // Any scale above 1 shows as Large (125%); saving stores either 1.25 or 1.
            ViewportScalePicker.SelectedIndex = settings.MapViewportScale > 1 ? 1 : 0;

            // On map zoom buttons
            OnMapZoomSwitch.IsToggled = settings.ShowMapZoomButtons;

            // Without compass access, both compass pickers stay at the stored values but cannot be
            // changed.
            if (!App.Current.Settings.CanAccessCompass)
                CompassStylePicker.IsEnabled = CompassSizePicker.IsEnabled = false;

            // Debugging
            if (settings.DebugMode)
            {
                // The debugging section is visible only while debug mode is already on, so it can
                // only be turned off from here.
                DebugModeSwitch.IsToggled = DebugOptions.IsVisible = true;
                DebugSwitch.IsToggled = settings.IsDebugLoggingEnabled;
                ErrorSwitch.IsToggled = settings.IsErrorLoggingEnabled;
                FatalSwitch.IsToggled = settings.IsFatalLoggingEnabled;
                InfoSwitch.IsToggled = settings.IsInfoLoggingEnabled;
                WarnSwitch.IsToggled = settings.IsWarnLoggingEnabled;
            }
        }

        /// <summary>
        /// async void because it is an event handler. The prompt awaits run while the picker
        /// already shows the new language.
        /// </summary>
        private async void OnLanguageSelectedIndexChanged(object sender, EventArgs args)
        {
            string newCulture = Languages.CultureFromName(LanguagePicker.Items[LanguagePicker.SelectedIndex]);

            // Set new language
            if (newCulture != App.Current.Settings.Culture)
            {
                bool proceed = true;

                // Notify German language is new...
                if (newCulture == "de-DE")
                {
                    string currentCulture = App.Current.Settings.Culture;
                    // German strings are loaded before the prompt so the alert itself appears in
                    // German.
                    L.Load(newCulture);

                    proceed = await DisplayAlert(L.German_language_BETA, L.T("German language support is being added. This is in beta and not all translations are yet complete. Would you like to continue and switch language to German?"),
                        L.YES_PLEASE, L.NOT_YET);

                    if (proceed)
                    {
                        await DisplayAlert(L.German_language_BETA, L.T("If you wish, you can help contribute by contacting support@mapapp.example. All support appreciated. Thank you!"), L.GOT_IT);
                        App.Current.RunOnce |= RunOnceFlags.DoneSwitchLanguagePrompt;
                    }
                    else
                    {
                        // Restoring the index raises this handler again, but the culture now
                        // equals the stored one, so it does nothing.
                        L.Load(currentCulture);
                        LanguagePicker.SelectedIndex = Languages.List.IndexOf(Languages.NameFromCulture(currentCulture));
                    }
                }

                if (proceed)
                {
                    // Switch language
                    App.Current.SetCulture(newCulture);

                    // Re-display the page so it picks thetranslations up
                    LanguagePicker.IsEnabled = false;
                    // The picker is disabled first so further changes cannot start another switch
                    // while the translated page is pushed.
                    await Navigation.PushAsync(new TabbedMorePage(true), false);
                }
            }
        }

        /// <summary>
        /// Maps picker indices back to setting values and saves to the settings XML file on every
        /// disappearance, even when nothing changed.
        /// </summary>
        private void OnPageDisappearing(object sender, EventArgs e)
        {
            AppSettings settings = App.Current.Settings;

            // Units
            settings.DisplayUnits =
                UnitsPicker.SelectedIndex == 1 ? DisplayUnits.Imperial :
                UnitsPicker.SelectedIndex == 2 ? DisplayUnits.US : DisplayUnits.Metric;

            // Co-odinate format
            settings.CoordinateFormat =
                CoordinateFormatPicker.SelectedIndex == 1 ? CoordinateFormats.DegreesMinutesSeconds :
                CoordinateFormatPicker.SelectedIndex == 2 ? CoordinateFormats.DegreesMinutes : CoordinateFormats.Degrees;

            // Track width
            settings.GpxTrackWidth =
                TrackWidthPicker.SelectedIndex == 0 ? 2 :
                TrackWidthPicker.SelectedIndex == 2 ? 5 : 3;

            // Track colour
            settings.GpxTrackColour =
                TrackColourPicker.SelectedIndex == 1 ? GpxTrackColour.Red :
                TrackColourPicker.SelectedIndex == 2 ? GpxTrackColour.Blue :
                TrackColourPicker.SelectedIndex == 3 ? GpxTrackColour.Green : GpxTrackColour.Black;
            
            // Compass size
            settings.CompassSize = CompassSizePicker.SelectedIndex == 1 ? 60 : 40;

            // Compass style
            settings.CompassStyle =
                CompassStylePicker.SelectedIndex == 1 ? CompassStyles.RotatingDial : CompassStyles.RotatingNeedle;

            // Viewport scale
            settings.MapViewportScale = ViewportScalePicker.SelectedIndex == 1 ? 1.25 : 1;

            // On map zoom buttons
            settings.ShowMapZoomButtons = OnMapZoomSwitch.IsToggled;

            // Debugging
            settings.DebugMode = DebugModeSwitch.IsToggled;
            // Turning debug mode off clears every logging level, so the levels are never saved as
            // on without debug mode.
            settings.IsDebugLoggingEnabled = settings.DebugMode ? DebugSwitch.IsToggled : false;
            settings.IsErrorLoggingEnabled = settings.DebugMode ? ErrorSwitch.IsToggled : false;
            settings.IsFatalLoggingEnabled = settings.DebugMode ? FatalSwitch.IsToggled : false;
            settings.IsInfoLoggingEnabled = settings.DebugMode ? InfoSwitch.IsToggled : false;
            settings.IsWarnLoggingEnabled = settings.DebugMode ? WarnSwitch.IsToggled : false;

            // Save all changes
            settings.ToAppSettingsXmlFile();
        }

        /// <summary>
        /// Navigation errors are logged by Guard rather than thrown, because an exception escaping
        /// an async void handler cannot be caught by its caller.
        /// </summary>
        private async void OnViewLogs(object sender, EventArgs e)
        {
            await Guard.LogOnExceptionAsync(nameof(SettingsTabPage) + "." + nameof(OnViewLogs),
                async () => { await Navigation.PushAsync2(new LogFilesPage(), true); });
        }
    }
}
