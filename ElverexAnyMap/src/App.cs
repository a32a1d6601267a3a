/*
 * Builds the application object at start-up and acts as the shared hub that pages and services
 * reach through App.Current. The constructor creates the app folders and restores settings and
 * persisted state from their XML files when they exist. It then loads the texts for the saved
 * culture and builds the track recorder and button styles from those settings, so all of these
 * steps must come after the loads. Settings and state are held in memory, and RunOnce and
 * SetCulture write them back to their files at once.
 */
using System.Collections.Generic;
using Elverex.AnyMap.Common.IO;
using Elverex.AnyMap.IO;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// The application: settings, state and translations are loaded from the files folder at
    /// start, then the settings tab is shown in a navigation page.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Checked before loading so that a fresh install, which has no state file, keeps a new
        /// default PersistableState.
        /// </summary>
        private const string STATE_FILE = "./AppState.xml";

        public App()
        {
            // The app's folders under the files folder, made on a fresh install.
            foreach (var folder in new[] { FilePaths.MapSources, FilePaths.OfflineMaps, FilePaths.GpxTracks, FilePaths.LogFiles })
                if (!DirectoryX.Exists(folder))
                    DirectoryX.CreateDirectory(folder);

            Settings = new AppSettings();
            if (FileX.Exists(AppSettingsXmlExtensions.FilePath))
                Settings.FromAppSettingsXmlFile();

            State = new PersistableState();
            if (FileX.Exists(STATE_FILE))
                State.FromAppStateXmlFile();

            L.Load(Settings.Culture);

            // Resolved through Xamarin.Forms DependencyService, so the platform project must have
            // registered an IPlatformService; Platform and PlatformVersion both read through it.
            PlatformService = DependencyService.Get<IPlatformService>();
            TrackRecorder = new TrackRecorder(Settings.GpxTrackColour);

            Resources = new ResourceDictionary
            {
                { "dialog-button", new Style(typeof(Button))
                    {
                        Setters =
                        {
                            new Setter { Property = Button.TextColorProperty, Value = Settings.Colours.DialogTextButton },
                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                        }
                    }
                },
                { "action-button", new Style(typeof(Button))
                    {
                        Setters =
                        {
                            new Setter { Property = Button.TextColorProperty, Value = Settings.Colours.DialogTextButton },
                            new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold },
                        }
                    }
                },
            };

            MainPage = new NavigationPage(new TabbedMorePage(false));
        }

        /// <summary>
        /// Casts the running Xamarin.Forms application; it is null before any application exists,
        /// and Log relies on that through its null check.
        /// </summary>
        public static new App Current => (App)Application.Current;

        /// <summary>
        /// These dictionaries have getters only, so the same instances live as long as the app and
        /// only their contents change.
        /// </summary>
        public Dictionary<string, List<GpxRoute>> CurrentRoutes { get; } = new Dictionary<string, List<GpxRoute>>();
        public Dictionary<string, List<GpxTrack>> CurrentTracks { get; } = new Dictionary<string, List<GpxTrack>>();
        public Dictionary<string, List<GpxWaypoint>> CurrentWaypoints { get; } = new Dictionary<string, List<GpxWaypoint>>();

        public List<GeographicRegion> GeographicRegions { get; } = new List<GeographicRegion>
        {
            new GeographicRegion(Common.GeographicRegions.World, 0.0, 0.0),
            new GeographicRegion(Common.GeographicRegions.Europe, 47.0, 12.0),
        };

        public new Common.Platform Platform => PlatformService.Platform;

        public IPlatformService PlatformService { get; private set; }

        public string PlatformVersion => PlatformService.PlatformVersion;

        /// <summary>
        /// Kept in the persisted state, which is saved on every change.
        /// </summary>
        public RunOnceFlags RunOnce
        {
            get => State.RunOnce;
            // Every assignment rewrites the whole state file, even when the value is unchanged;
            // only an assignment saves, reading RunOnce does not.
            set
            {
                State.RunOnce = value;
                State.ToAppStateXmlFile();
            }
        }

        public AppSettings Settings { get; private set; }

        public PersistableState State { get; private set; }

        public TrackRecorder TrackRecorder { get; private set; }

        /// <summary>
        /// Stores the culture, loads its texts and saves the settings.
        /// </summary>
        public void SetCulture(string culture)
        {
            // The culture is stored before saving so the written file holds the new value; texts
            // are reloaded for it, but styles and pages already built are not rebuilt here.
            Settings.Culture = culture;
            L.Load(culture);
            Settings.ToAppSettingsXmlFile();
        }
    }
}
