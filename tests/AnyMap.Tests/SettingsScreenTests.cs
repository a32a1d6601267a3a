/*
 * Exercises the settings tab through its named controls. Stored values in AppSettings.xml select
 * picker indexes and switch states at start, and choices made on screen are written back when the
 * app is left with the back key. The compass pickers follow the compass sensor, the language
 * picker drives a German prompt flow, and debug mode opens the log viewer. StartWith restarts the
 * app through Fixture.Start with a settings file holding only the given attributes. Page finds the
 * settings tab as the current page of the tabbed root, and Leave presses back and returns the
 * saved file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class SettingsScreenTests : AppTest
    {
        /// <summary>
        /// The order matters: stored-value expectations list indexes in this order, and the store
        /// test skips the first entry, the language picker.
        /// </summary>
        private static readonly string[] PickerNames =
            { "LanguagePicker", "UnitsPicker", "CoordinateFormatPicker", "TrackWidthPicker", "TrackColourPicker", "CompassSizePicker", "CompassStylePicker", "ViewportScalePicker" };

        /// <summary>
        /// Kept in fatal-to-debug order to match the on/off pattern asserted after the last
        /// stored-value case.
        /// </summary>
        private static readonly string[] LogSwitchNames = { "FatalSwitch", "ErrorSwitch", "WarnSwitch", "InfoSwitch", "DebugSwitch" };

        public SettingsScreenTests(AppFixture fixture) : base(fixture)
        {
        }

        private NavigationPage Navigation => (NavigationPage)App.MainPage;

        /// <summary>
        /// Only valid while the settings tab is the current page of the tabbed root; after
        /// switching to German the re-shown page is reached through TabbedMorePage instead.
        /// </summary>
        private SettingsTabPage Page => (SettingsTabPage)((TabbedPage)Navigation.RootPage).CurrentPage;

        private PickerView Picker(string name) => Page.FindByName<PickerView>(name);

        private Switch Toggle(string name) => Page.FindByName<Switch>(name);

        /// <summary>
        /// Writes a settings element with only the given attributes into the folder passed to the
        /// callback, then runs more for extra setup such as system features.
        /// </summary>
        private void StartWith(string attributes, Action<string> more = null) => Fixture.Start(folder =>
        {
            File.WriteAllText(Path.Combine(folder, "AppSettings.xml"), "<Settings " + attributes + " />");
            more?.Invoke(folder);
        });

        /// <summary>Leaving the first page is the back key: the app closes and the page disappears.</summary>
        private string Leave()
        {
            // Asserts the activity is finishing, so the returned text is what was saved on
            // leaving.
            Fixture.Activity.OnBackPressed();
            Assert.True(Fixture.Activity.IsFinishing);
            return Fixture.ReadFile("AppSettings.xml");
        }

        [Fact]
        public void WhatIsChosenIsStoredOnLeavingAndShownAtTheNextStart()
        {
            // Stored values appear as the pickers' label text.
            StartWith("displayUnits=\"US\" gpxTrackColour=\"Green\"");
            Assert.Equal("US", Picker("UnitsPicker").FindByName<Label>("PickerLabel").Text);
            Assert.Equal("Green", Picker("TrackColourPicker").FindByName<Label>("PickerLabel").Text);

            // Units index 1 shows as Imperial after the restart, and colour index 2 is stored as
            // Blue.
            Picker("UnitsPicker").SelectedIndex = 1;
            Picker("TrackColourPicker").SelectedIndex = 2;
            Toggle("OnMapZoomSwitch").IsToggled = false;
            var xml = Leave();
            Assert.Contains("gpxTrackColour=\"Blue\"", xml);

            // Restarts from exactly the XML just written, so one round trip checks both saving and
            // loading.
            Fixture.Start(folder => File.WriteAllText(Path.Combine(folder, "AppSettings.xml"), xml));
            Assert.Equal("Imperial", Picker("UnitsPicker").FindByName<Label>("PickerLabel").Text);
            Assert.Equal("Blue", Picker("TrackColourPicker").FindByName<Label>("PickerLabel").Text);
            Assert.False(Toggle("OnMapZoomSwitch").IsToggled);
        }

        [Fact]
        public void EveryStoredValueSelectsItsPickerIndex()
        {
            // Each case gives stored attributes, the expected indexes in PickerNames order, and
            // the expected state of both map-button switches; the first case stores only Green and
            // leaves every other value at its default.
            var cases = new (string Attributes, int[] Indexes, bool Switches)[]
            {
                ("gpxTrackColour=\"Green\"", new[] { 0, 0, 0, 1, 3, 0, 0, 0 }, true),
                ("culture=\"en-GB\" displayUnits=\"Metric\" coordinateFormat=\"Degrees\" gpxTrackWidth=\"2\" gpxTrackColour=\"Black\" compassSize=\"40\" compassStyle=\"RotatingNeedle\" mapViewportScale=\"1\" showMapBackButton=\"false\" showMapZoomButtons=\"false\"",
                    new[] { 0, 0, 0, 0, 0, 0, 0, 0 }, false),
                ("displayUnits=\"US\" coordinateFormat=\"DegreesMinutesSeconds\" gpxTrackWidth=\"5\" gpxTrackColour=\"Blue\"",
                    new[] { 0, 2, 2, 2, 2, 0, 0, 0 }, true),
                ("culture=\"de-DE\" displayUnits=\"Imperial\" coordinateFormat=\"DegreesMinutes\" gpxTrackWidth=\"3\" gpxTrackColour=\"Red\" compassSize=\"60\" compassStyle=\"RotatingDial\" mapViewportScale=\"1.25\" showMapBackButton=\"true\" showMapZoomButtons=\"true\" debugMode=\"true\" fatalLogging=\"true\" warnLogging=\"true\" debugLogging=\"true\"",
                    new[] { 1, 1, 1, 1, 1, 1, 1, 1 }, true),
            };
            foreach (var (attributes, indexes, switches) in cases)
            {
                StartWith(attributes);
                // With only Green stored, the unset track width still lands at index 1, Green sits
                // at index 3 of the colour picker and both switches default to on.
                Assert.Equal(indexes, PickerNames.Select(name => Picker(name).SelectedIndex).ToArray());
                Assert.Equal(switches, Toggle("OnMapBackSwitch").IsToggled);
                Assert.Equal(switches, Toggle("OnMapZoomSwitch").IsToggled);
                // Only debug mode shows the debugging options, with the stored levels.
                Assert.Equal(attributes.Contains("debugMode"), Page.FindByName<StackLayout>("DebugOptions").IsVisible);
            }
            // Checked once, after the loop, so it reflects only the last case: fatal, warn and
            // debug levels stored true, error and info unstored.
            Assert.Equal(new[] { true, false, true, false, true }, LogSwitchNames.Select(name => Toggle(name).IsToggled).ToArray());
        }

        [Fact]
        public void EveryPickerIndexStoresItsValue()
        {
            var expected = new[]
            {
                "displayUnits=\"Metric\" coordinateFormat=\"Degrees\" gpxTrackWidth=\"2\" gpxTrackColour=\"Black\" compassSize=\"40\" compassStyle=\"RotatingNeedle\" mapViewportScale=\"1\"",
                "displayUnits=\"Imperial\" coordinateFormat=\"DegreesMinutes\" gpxTrackWidth=\"3\" gpxTrackColour=\"Red\" compassSize=\"60\" compassStyle=\"RotatingDial\" mapViewportScale=\"1.25\"",
                "displayUnits=\"US\" coordinateFormat=\"DegreesMinutesSeconds\" gpxTrackWidth=\"5\" gpxTrackColour=\"Blue\"",
                "gpxTrackColour=\"Green\"",
            };
            // Round index sets every picker except language to that index, clamped to its last
            // item; in round 3 only the colour picker has a fourth item (Green), which is why its
            // expectation lists colour alone.
            for (int index = 0; index < expected.Length; index++)
            {
                // Debug mode and every level on at start; the user turns debug mode off in the
                // first round and the back button, zoom buttons and some levels off in the second.
                StartWith("debugMode=\"true\" debugLogging=\"true\" errorLogging=\"true\" fatalLogging=\"true\" infoLogging=\"true\" warnLogging=\"true\" gpxTrackColour=\"Black\"");
                foreach (var name in PickerNames.Skip(1))
                    Picker(name).SelectedIndex = Math.Min(index, Picker(name).Items.Count - 1);
                if (index == 0)
                    Toggle("DebugModeSwitch").IsToggled = false;
                if (index == 1)
                    foreach (var name in new[] { "OnMapBackSwitch", "OnMapZoomSwitch", "ErrorSwitch", "InfoSwitch" })
                        Toggle(name).IsToggled = false;

                // Collapsing whitespace lets the multi-attribute expectations match however the
                // file is wrapped or indented.
                var xml = Regex.Replace(Leave(), @"\s+", " ");
                foreach (var attribute in expected[index].Split(' '))
                    Assert.Contains(attribute, xml);
                // Turning debug mode off saves every level as false, although all were stored
                // true, and the attributes appear in this exact order.
                if (index == 0)
                    Assert.Contains("debugMode=\"false\" debugLogging=\"false\" errorLogging=\"false\" fatalLogging=\"false\" infoLogging=\"false\" warnLogging=\"false\"", xml);
                // Only error and info were switched off, so debug mode and the other levels stay
                // true next to the disabled map buttons.
                if (index == 1)
                    Assert.Contains("showMapBackButton=\"false\" showMapZoomButtons=\"false\" debugMode=\"true\" debugLogging=\"true\" errorLogging=\"false\" fatalLogging=\"true\" infoLogging=\"false\" warnLogging=\"true\"", xml);
            }
        }

        [Fact]
        public void CompassPickersAreDisabledWithoutCompassSensorsAndKeepTheirValues()
        {
            // The compass feature is switched off in the extra setup step passed to StartWith.
            StartWith("compassSize=\"60\" compassStyle=\"RotatingDial\"",
                _ => Android.Content.PM.PackageManager.SetSystemFeature("android.hardware.sensor.compass", false));

            // Without the sensor only the compass pickers are disabled, and leaving still saves
            // their stored values unchanged.
            Assert.False(Picker("CompassSizePicker").IsEnabled);
            Assert.False(Picker("CompassStylePicker").IsEnabled);
            Assert.True(Picker("TrackWidthPicker").IsEnabled);
            var xml = Leave();
            Assert.Contains("compassSize=\"60\"", xml);
            Assert.Contains("compassStyle=\"RotatingDial\"", xml);
        }

        [Fact]
        public void AcceptingGermanSwitchesTheLanguageAndShowsThePageAgainInGerman()
        {
            // No StartWith here: the test runs on the app as the fixture already started it, with
            // index 0, English, selected; index 1 asks for German.
            Picker("LanguagePicker").SelectedIndex = 1;

            // The alert is already in German, so the culture changes before the prompt appears.
            var prompt = Forms.WaitForAlert(TimeSpan.FromSeconds(5));
            Assert.Equal(("Deutsche Sprache BETA", "JA, BITTE", "NOCH NICHT"), (prompt.Title, prompt.Accept, prompt.Cancel));
            Assert.StartsWith("Die deutsche Sprache", prompt.Message);
            Forms.AnswerAlert(true);
            // Accepting brings a second, different alert, which is dismissed through its only
            // button.
            AppFixture.WaitFor(() => Forms.PendingAlerts.Count == 1 && Forms.PendingAlerts[0] != prompt);
            Assert.Equal("VERSTANDEN", Forms.PendingAlerts[0].Cancel);
            Forms.AnswerAlert(false);

            // The page is then shown again in German on a second stack entry; the old language
            // picker is disabled, de-DE is saved and the run-once flag is written to AppState.xml.
            AppFixture.WaitFor(() => Navigation.Navigation.NavigationStack.Count == 2);
            var shown = (SettingsTabPage)((TabbedMorePage)Navigation.CurrentPage).CurrentPage;
            Assert.Equal("Einstellungen", shown.Title);
            Assert.Equal("Metrisch", shown.FindByName<PickerView>("UnitsPicker").Items[0]);
            Assert.False(Page.FindByName<PickerView>("LanguagePicker").IsEnabled);
            Assert.Contains("culture=\"de-DE\"", Fixture.ReadFile("AppSettings.xml"));
            Assert.Equal(RunOnceFlags.DoneSwitchLanguagePrompt, App.RunOnce);
            Assert.Contains("runonce=\"1\"", Fixture.ReadFile("AppState.xml"));
        }

        [Fact]
        public void DecliningGermanRestoresEnglishAndThePicker()
        {
            Picker("LanguagePicker").SelectedIndex = 1;
            Assert.NotNull(Forms.WaitForAlert(TimeSpan.FromSeconds(5)));
            Assert.Equal("Einstellungen", L.Settings);

            // Declining undoes the switch: English strings, picker index 0, culture en-GB, no
            // pushed page, no run-once flag and no AppState.xml.
            Forms.AnswerAlert(false);
            AppFixture.WaitFor(() => Picker("LanguagePicker").SelectedIndex == 0);
            Assert.Equal("Settings", L.Settings);
            Assert.Equal("English", Picker("LanguagePicker").FindByName<Label>("PickerLabel").Text);
            Assert.Empty(Forms.PendingAlerts);
            Assert.Single(Navigation.Navigation.NavigationStack);
            Assert.Equal("en-GB", App.Settings.Culture);
            Assert.Equal(RunOnceFlags.None, App.RunOnce);
            Assert.False(File.Exists(Path.Combine(Fixture.FilesPath, "AppState.xml")));
        }

        [Fact]
        public void ViewLogsInDebugModeShowsWhatTheLogWrote()
        {
            // Debug mode and the debug level are both on, so the Log.Debug line is written and the
            // View Logs button is there to press.
            StartWith("debugMode=\"true\" debugLogging=\"true\"");
            Log.Debug("map page opened");

            Page.Descendants().OfType<Button>().Single(b => b.Text == "View Logs").SendClicked();

            AppFixture.WaitFor(() => Navigation.CurrentPage is LogFilesPage);
            var texts = Navigation.CurrentPage.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            // Log files are named after the current date as yyyyMMdd.log; the first label shows
            // the name and the second the logged text.
            var file = DateTime.Now.ToString("yyyyMMdd") + ".log";
            Assert.Equal(file, texts[0]);
            Assert.Contains("DEBUG map page opened", texts[1]);
            Assert.Contains("map page opened", Fixture.ReadFile("LogFiles/" + file));
        }
    }
}
