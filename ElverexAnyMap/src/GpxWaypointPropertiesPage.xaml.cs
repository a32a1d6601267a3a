/*
 * Shows a location's latitude, longitude and optional altitude and lets the user name it. Save
 * appends a waypoint built from the location and the trimmed text to the recorder's current track,
 * then pops the page. Cancel only pops the page.
 */
using System;
using Elverex.AnyMap;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GpxWaypointPropertiesPage : ContentPage
	{
		const int MAXLEN_NAME = 120;
		private Common.Location _location;

		public GpxWaypointPropertiesPage(Common.Location location)
		{
			InitializeComponent();

			_location = location;

			// Y is shown as latitude and X as longitude.
			Latitude.Text = Utility.GetLatLonDescription (location.Coordinate.Y);
			Longitude.Text = Utility.GetLatLonDescription (location.Coordinate.X);

			// Without an altitude, grid row 2 is collapsed to zero height.
			if (location.Altitude.HasValue)
				Altitude.Text = Utility.GetAltitudeDescription (location.Altitude.Value);
			else
				LocationGrid.RowDefinitions[2].Height = 0;
		}

		async void Cancel_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopAsync (true);
		}

		void Filename_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (e.NewTextValue?.Length > MAXLEN_NAME)
				// Restoring the old text raises TextChanged again with the shorter value, which is
				// null when the entry was still empty.
				((Entry)sender).Text = e.OldTextValue;
		
			// Whitespace-only names keep Save disabled, so Save_Clicked can trim a non-empty name.
			if (string.IsNullOrWhiteSpace (WaypointName.Text))
				SaveButton.IsEnabled = false;
			else
				SaveButton.IsEnabled = true;
		}
		
		async void Save_Clicked(object sender, EventArgs e)
		{
			App app = App.Current;
			await Guard.LogOnExceptionAsync ("GpxWaypointPropertiesPage.Save_Clicked", async () => {
				// A blank description is stored as null, not as an empty string.
				app.TrackRecorder.CurrentTrack.AppendWaypoint (
					new Common.GpxWaypoint {
						Coordinate = _location.Coordinate,
						Elevation = _location.Altitude,
						Name = WaypointName.Text.Trim (),
						Description = string.IsNullOrWhiteSpace (WaypointDescription.Text) ? null : WaypointDescription.Text.Trim ()
					}
				);
		
				// The pop comes after the append, so a failing append leaves the page open.
				await Navigation.PopAsync (true);
			});
		}
	}
}
