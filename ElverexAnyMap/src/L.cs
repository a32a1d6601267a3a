/*
 * Holds the interface strings for one culture at a time. Load upper-cases the culture it is given.
 * For any culture but EN-GB, it reads Translations.txt into a dictionary that maps each English
 * text to its translation. It then refills every public string field through T, which returns the
 * loaded translation or, failing that, the English text. Load must run before T or the fields are
 * used, because until then the dictionary and every field are null.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Elverex.AnyMap
{
	public static class L
	{
		/// <summary>
		/// Culture codes are compared upper-cased, so "de-de" and "DE-DE" load the same texts, and
		/// the codes written in the file must be upper case to match at all.
		/// </summary>
		public static void Load(string culture)
		{
			// Asking again for the current culture returns at once and keeps everything as it is;
			// any other culture replaces the whole dictionary, so nothing from the previous
			// language survives.
			if (_culture == culture.ToUpperInvariant())
				return;

			// clear existing texts
			_texts = new Dictionary<string, string>();

			// Set before the fields are filled, because T reads it to decide whether to look
			// anything up.
			_culture = culture.ToUpperInvariant();

			// load language file if not English
			if (_culture != EN_GB)
			{
				// The first two letters give a fallback: for culture DE-AT the region is DE, so a
				// DE-DE line can stand in when an entry has no DE-AT line. The culture must
				// therefore have at least two characters.
				var region = _culture.Substring(0, 2);
				// key holds the English text of the current entry.
				string key = null, exactMatch = null, regionMatch = null;
				// The file is a series of entries: an EN-GB line gives the English key, and the
				// lines after it, up to the next EN-GB line, give that key's translations.
				using (var sr = ResourceFile.GetStreamReader(Common.ResourcePath.LocalResource, "Translations.txt"))
					while (!sr.EndOfStream)
					{
						var line = sr.ReadLine();
						if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("-"))
						{
							// The first dash on the line is taken as the dash inside the
							// five-character code, so it must sit at index 2 or later and have no
							// dash before it. For "FR-FR Bonjour", i is 2, the code is "FR-FR" and
							// the text after the code trims to "Bonjour".
							var i = line.IndexOf("-");
							var code = line.Substring(i - 2, 5);
							if (code == EN_GB)
							{
								// Reaching the next English line closes the previous entry, with
								// the exact-culture text winning over the region fallback. An
								// entry with neither is left out, so T shows English for it. On
								// the first EN-GB line everything is still null and nothing is
								// added. Two entries with the same English text make
								// Dictionary.Add throw.
								if (exactMatch != null)
									_texts.Add(key, exactMatch);
								else if (regionMatch != null)
									_texts.Add(key, regionMatch);
								// Both matches are reset, so translations of one entry never carry
								// over into the next.
								key = line.Substring(i + 3).Trim();
								exactMatch = null;
								regionMatch = null;
							}
							else
							{
								// A later line with the exact code replaces an earlier one, while
								// only the first region match is kept.
								if (code == _culture)
									exactMatch = line.Substring(i + 3).Trim();
								else if (regionMatch == null && code.StartsWith(region))
									regionMatch = line.Substring(i + 3).Trim();
							}
						}
					}
				// The last entry has no EN-GB line after it, so it is stored here.
				if (exactMatch != null)
					_texts.Add(key, exactMatch);
				else if (regionMatch != null)
					_texts.Add(key, regionMatch);
			}

			// common strings
			GOT_IT = T("GOT IT");
			// Each field here and below is reassigned on every culture change; under EN-GB, T
			// hands back each English text unchanged.
			NO = T("NO");
			NOT_NOW = T("NOT NOW");
			NOT_YET = T("NOT YET");
			OK = T("OK");
			UPGRADE_NOW = T("UPGRADE NOW");
			YES = T("YES");
			YES_PLEASE = T("YES PLEASE");

			// common page titles
			Confirmation_required = T("Confirmation required");
			Download_size_exceeded = T("Download size exceeded");
			File_import = T("File import");
			German_language_BETA = T("German language BETA");
			Lets_get_started = T("Let's get started");
			Welcome = T("Welcome");

			// common texts
			Add_new = T("Add new");
			Cancel = T("Cancel");
			Current_map = T("Current map");
			Download = T("Download");
			Import = T("Import");
			More___ = T("More ...");
			Offline_maps = T("Offline maps");
			Online_maps = T("Online maps");
			Save = T("Save");
			Select = T("Select");
			Show_full_screen_map = T("Show full screen map");

			Change_colour = T("Change colour");
			Change_to_black = T("Change to black");
			Change_to_blue = T("Change to blue");
			Change_to_green = T("Change to green");
			Change_to_red = T("Change to red");
			Delete = T("Delete");
			Edit = T("Edit");
			Export = T("Export");
			Find_on_map = T("Find on map");
			Hide = T("Hide");
			Share = T("Share");
			Show = T("Show");

			About = T("About");
			All_my_tracks = T("All my tracks");
			GPX_track = T("GPX track");
			Help = T("Help");
			Help_and_settings = T("Help and settings");
			Map = T("Map");
			Map_and_tracks = T("Map and tracks");
			Map_download = T("Map download");
			Map_source = T("Map source");
			Settings = T("Settings");
			Select_file = T("Select file");
			Select_files = T("Select files");
			Select_folder = T("Select folder");
			Track = T("Track");
			Waypoint = T("Waypoint");

			Approximate_size = T("Approximate size");
			Download_parameters = T("Download parameters");
			Map_name = T("Map name");
			Map_summary = T("Map summary");
			Name = T("Name");
			Number_of_images = T("Number of images");
			Set_the_maximum_zoom_level_of_the_map_images_to_download = T("Set the maximum zoom level of the map images to download");
			Zoom_levels = T("Zoom levels");

			And_the_longitude = T("And the longitude");
			And_the_minimum = T("And the minimum");
			Coverage_provided_by_the_map_source = T("Coverage provided by the map source");

			Description = T("Description");
			Map_source_details = T("Map source details");
			Public_website_URL = T("Public website URL");
			Set_the_maximum_zoom_level_of_the_map_images_supported = T("Set the maximum zoom level of the map images supported");
			Source_name = T("Source name");
			URL = T("URL");
			URL_template = T("URL template");

			Track_name = T("Track name");
			Track_summary = T("Track summary");

			Location = T("Location");
			// Keys must equal the English lines in the file exactly, final full stop included, or
			// the English text is shown.
			The_waypoint_will_be_added_to_the_current_track_ = T("The waypoint will be added to the current track.");
			Waypoint_name = T("Waypoint name");
			Waypoint_summary = T("Waypoint summary");

			Altitude_profile = T("Altitude profile");
			Ascent_Descent = T("Ascent/Descent");
			Total_distance = T("Total distance");

			Compass_size = T("Compass size");
			Compass_style = T("Compass style");
			Coordinate_format = T("Coordinate format");
			Default_track_colour = T("Default track colour");
			GENERAL = T("GENERAL");
			Language = T("Language");
			MAP_DISPLAY = T("MAP DISPLAY");
			Map_scaling = T("Map scaling");
			Show_on_map_back_button = T("Show on-map back button");
			Show_on_map_zoom_buttons = T("Show on-map zoom buttons");
			The_compass_size_can_also_be_changed_by_tapping_on_the_compass_when_the_map_is_displayed_ = T("The compass size can also be changed by tapping on the compass when the map is displayed.");
			The_map_can_also_be_zoomed_by_using_pinch_to_zoom_ = T("The map can also be zoomed by using pinch-to-zoom.");
			The_scaling_can_also_be_changed_by_tapping_on_the_scale_bar_when_the_map_is_displayed_ = T("The scaling can also be changed by tapping on the scale bar when the map is displayed.");
			Track_width = T("Track width");
			Units = T("Units");

			About_ActiMap = T("About ActiMap");
			Compass_enabled = T("Compass enabled");
			Current_version = T("Current version");
			Edition = T("Edition");
			Installation_version = T("Installation version");
			Maximum_download_size = T("Maximum download size");

			ActiMap_TRIAL_EDITION = T("ActiMap TRIAL EDITION");
			Altitude = T("Altitude");
			Bearing = T("Bearing");
			Current_track = T("Current track");
			Latitude = T("Latitude");
			LOADING___ = T("LOADING ...");
			Longitude = T("Longitude");
			Magnetic = T("Magnetic");
			No_routes_tracks_or_waypoints_are_being_shown = T("No routes, tracks, or waypoints are being shown");
			Searching___ = T("Searching ...");
			Symbol = T("Symbol");
			The_following_are_being_shown = T("The following are being shown:");
			TRIAL_EDITION = T("TRIAL EDITION");
			True_North = T("True-North");
			Your_best_companion___ = T("Your best companion for hiking, mountain biking, ski touring, and most outdoor activities...");
		}

		// common strings
		public static string GOT_IT;
		/// <summary>
		/// Each field stays null until Load has run once. A field declared here without a matching
		/// assignment in Load stays null for good.
		/// </summary>
		public static string NO;
		public static string NOT_NOW;
		public static string NOT_YET;
		public static string OK;
		public static string UPGRADE_NOW;
		public static string YES;
		public static string YES_PLEASE;

		// common page titles
		public static string Confirmation_required;
		public static string Download_size_exceeded;
		public static string File_import;
		public static string German_language_BETA;
		public static string Lets_get_started;
		public static string Welcome;

		// common texts
		public static string Add_new;
		public static string Cancel;
		public static string Current_map;
		public static string Download;
		public static string Import;
		public static string More___;
		public static string Offline_maps;
		public static string Online_maps;
		public static string Save;
		public static string Select;
		public static string Show_full_screen_map;

		public static string Change_colour;
		public static string Change_to_black;
		public static string Change_to_blue;
		public static string Change_to_green;
		public static string Change_to_red;
		public static string Delete;
		public static string Edit;
		public static string Find_on_map;
		public static string Export;
		public static string Hide;
		public static string Share;
		public static string Show;

		public static string About;
		public static string All_my_tracks;
		public static string GPX_track;
		public static string Help;
		public static string Help_and_settings;
		public static string Map;
		public static string Map_and_tracks;
		public static string Map_download;
		public static string Map_source;
		public static string Select_file;
		public static string Select_files;
		public static string Select_folder;
		public static string Settings;
		public static string Track;
		public static string Waypoint;

		public static string Approximate_size;
		public static string Download_parameters;
		public static string Map_name;
		public static string Map_summary;
		public static string Name;
		public static string Number_of_images;
		public static string Set_the_maximum_zoom_level_of_the_map_images_to_download;
		public static string Zoom_levels;

		public static string And_the_longitude;
		public static string And_the_minimum;
		public static string Coverage_provided_by_the_map_source;

		public static string Description;
		public static string Map_source_details;
		public static string Public_website_URL;
		public static string Set_the_maximum_zoom_level_of_the_map_images_supported;
		public static string Source_name;
		public static string URL;
		public static string URL_template;

		public static string Track_name;
		public static string Track_summary;

		public static string Location;
		public static string The_waypoint_will_be_added_to_the_current_track_;
		public static string Waypoint_name;
		public static string Waypoint_summary;

		public static string Altitude_profile;
		public static string Ascent_Descent;
		public static string Total_distance;

		public static string Compass_size;
		public static string Compass_style;
		public static string Coordinate_format;
		public static string Default_track_colour;
		public static string GENERAL;
		public static string Language;
		public static string MAP_DISPLAY;
		public static string Map_scaling;
		public static string Show_on_map_back_button;
		public static string Show_on_map_zoom_buttons;
		public static string The_compass_size_can_also_be_changed_by_tapping_on_the_compass_when_the_map_is_displayed_;
		public static string The_map_can_also_be_zoomed_by_using_pinch_to_zoom_;
		public static string The_scaling_can_also_be_changed_by_tapping_on_the_scale_bar_when_the_map_is_displayed_;
		public static string Track_width;
		public static string Units;

		public static string About_ActiMap;
		public static string Compass_enabled;
		public static string Current_version;
		public static string Edition;
		public static string Installation_version;
		public static string Maximum_download_size;

		public static string ActiMap_TRIAL_EDITION;
		public static string Altitude;
		public static string Bearing;
		public static string Current_track;
		public static string Latitude;
		public static string LOADING___;
		public static string Longitude;
		public static string Magnetic;
		public static string No_routes_tracks_or_waypoints_are_being_shown;
		public static string Searching___;
		public static string Symbol;
		public static string The_following_are_being_shown;
		public static string TRIAL_EDITION;
		public static string True_North;
		public static string Your_best_companion___;

		/// <summary>
		/// Serves both as the culture that skips the file and as the code marking the English line
		/// of each entry.
		/// </summary>
		const string EN_GB = "EN-GB";
		/// <summary>
		/// Maps English text to translated text; it stays empty for EN-GB.
		/// </summary>
		static Dictionary<string, string> _texts;
		/// <summary>
		/// The upper-cased culture last loaded; it is null before the first Load, so that first
		/// call always proceeds.
		/// </summary>
		static string _culture;

		/// <summary>
		/// Looks the text up only outside EN-GB; a text with no entry comes back as it was given,
		/// so untranslated strings appear in English.
		/// </summary>
		public static string T(string text) => _culture != EN_GB && _texts.TryGetValue(text, out string replacement) ? replacement : text;
		/// <summary>
		/// Translates the format string first and then fills {0}, so the value appears only if the
		/// translation keeps the placeholder. With no entry, T("Size {0}", "5 MB") gives "Size 5
		/// MB".
		/// </summary>
		public static string T(string text, string value) => string.Format(T(text), value);
	}
}
