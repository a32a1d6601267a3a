/*
 * Checks what starting the app through MainActivity yields: the page tree it shows, the settings,
 * run-once state and translations it reads from the files folder, the trial file counts, the map
 * source library file and the platform services it registers. Each test works on the App and
 * Fixture that the AppTest base hands it. The second test first has Fixture.Start write settings
 * and state files into the files folder, and its asserts rely on the app having read them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Elverex.AnyMap;
using Elverex.AnyMap.Common;
using Elverex.AnyMap.Common.IO;
using Elverex.AnyMap.Droid;
using Elverex.AnyMap.IO;
using Xamarin.Forms;
using Xunit;
using File = System.IO.File;

namespace AnyMap.Tests
{
    public class AppStartTests : AppTest
    {
        public AppStartTests(AppFixture fixture) : base(fixture)
        {
        }

        [Fact]
        public void StartShowsTheSettingsTabInANavigationPage()
        {
            // The main page is a navigation page whose current page is the tabbed page, and the
            // settings tab is the one selected at start.
            var navigation = Assert.IsType<NavigationPage>(App.MainPage);
            var tabs = Assert.IsType<TabbedMorePage>(navigation.CurrentPage);
            Assert.IsType<SettingsTabPage>(tabs.CurrentPage);
            Assert.Same(Fixture.Activity, MainActivity.Current);
            Assert.Equal(Platform.Android, App.Platform);
            Assert.Equal("26", App.PlatformVersion);
            // With no settings file written, the edition is Trial and the strings are English.
            Assert.Equal(Edition.Trial, App.Settings.Edition);
            Assert.Equal("Settings", L.Settings);
        }

        [Fact]
        public void SettingsStateAndTranslationsComeFromTheFilesFolder()
        {
            Fixture.Start(folder =>
            {
                File.WriteAllText(Path.Combine(folder, "AppSettings.xml"), "<Settings culture=\"de-DE\" displayUnits=\"US\" gpxTrackWidth=\"5\" debugMode=\"true\" />");
                File.WriteAllText(Path.Combine(folder, "AppState.xml"), "<State><Features runonce=\"1\" gpxPath=\"./GpxTracks\" /><Map name=\"Topo\" /></State>");
            });

            Assert.Equal(("de-DE", DisplayUnits.US, 5), (App.Settings.Culture, App.Settings.DisplayUnits, App.Settings.GpxTrackWidth));
            Assert.True(App.Settings.DebugMode);
            // What the file does not name keeps its default.
            Assert.Equal(40, App.Settings.CompassSize);
            // The runonce attribute value 1 comes back as the DoneSwitchLanguagePrompt flag.
            Assert.Equal(RunOnceFlags.DoneSwitchLanguagePrompt, App.RunOnce);
            Assert.Equal("./GpxTracks", App.State.GpxPath);
            // The culture de-DE from the settings file switches the translations to German.
            Assert.Equal("Einstellungen", L.Settings);
        }

        [Fact]
        public void AFreshInstallCountsNoFilesAndSavesTheMapSourceLibrary()
        {
            // A fresh files folder holds no offline maps or tracks, so both trial count checks
            // pass and raise no alert.
            Assert.True(Trial.OfflineMapCountCheckPassed().Result);
            Assert.True(Trial.TrackCountCheckPassed().Result);
            Assert.Empty(Forms.PendingAlerts);

            var library = new List<MapSource>();
            library.FromXmlString("<MapSources><MapSource name=\"Topo\" /></MapSources>");
            // The library is written to the map sources file and read back into a new list, which
            // must then hold the one source.
            library.ToMapSourcesXmlFile();
            var sources = new List<MapSource>();
            sources.FromMapSourcesXmlFile();
            Assert.Equal("Topo", sources.Single().Name);
        }

        [Fact]
        public void PlatformServicesAreRegistered()
        {
            Assert.NotNull(App.PlatformService);
            Assert.NotNull(DependencyService.Get<IMagnetometerService>());
            Assert.True(DirectoryX.Exists("."));
            // The first storage location is the full path of the fixture's files folder.
            Assert.Equal(Path.GetFullPath(Fixture.FilesPath), DirectoryX.GetStorageLocations()[0].PathName);
        }
    }
}
