using System;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
    /// <summary>
    /// User settings, kept in ./AppSettings.xml (see AppSettingsXmlExtensions).
    /// </summary>
    public class AppSettings
    {
        public string BingMapsKey { get; set; } = "";
        public string LinzMapsKey { get; set; } = "";

        public ColourSettings Colours { get; } = new ColourSettings
        {
            DialogTextButton = Color.FromRgb(0x21, 0x96, 0xF3),
            TextEntry = Color.FromRgb(0x21, 0x96, 0xF3),
        };

        /// <summary>
        /// This build is the trial edition, and nothing changes that.
        /// </summary>
        public Edition Edition => Edition.Trial;

        public string Culture { get; set; } = IO.Languages.EnglishCulture;
        public bool IsLocalizationEnabled { get; set; } = true;
        public DisplayUnits DisplayUnits { get; set; } = DisplayUnits.Metric;
        public CoordinateFormats CoordinateFormat { get; set; } = CoordinateFormats.Degrees;

        public int GpxTrackWidth { get; set; } = 3;
        public GpxTrackColour GpxTrackColour { get; set; } = GpxTrackColour.Red;
        public int CompassSize { get; set; } = 40;
        public CompassStyles CompassStyle { get; set; } = CompassStyles.RotatingNeedle;
        public double MapViewportScale { get; set; } = 1.0;
        public bool ShowMapBackButton { get; set; } = true;
        public bool ShowMapZoomButtons { get; set; } = true;

        /// <summary>
        /// The compass needs both sensors the platform's magnetometer service reads.
        /// </summary>
        public bool CanAccessCompass => App.Current.PlatformService.HasMagnetometer && App.Current.PlatformService.HasAccelerometer;

        public bool DebugMode { get; set; }
        public bool IsDebugLoggingEnabled { get; set; }
        public bool IsErrorLoggingEnabled { get; set; }
        public bool IsFatalLoggingEnabled { get; set; }
        public bool IsInfoLoggingEnabled { get; set; }
        public bool IsWarnLoggingEnabled { get; set; }

        public DateTime NextRatingPromptDate { get; set; }
        /// <summary>
        /// Days between rating prompts, and the days NEVER puts off the next one.
        /// </summary>
        public int RatingPromptInterval { get; set; } = 30;
        public int RatingPromptNeverInterval { get; set; } = 365;
    }
}
