using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GpxWaypointPropertiesPage : ContentPage
    {
        private const int MAXLEN_NAME = 120;

        private Location _location;

        public GpxWaypointPropertiesPage(Location location)
        {
            InitializeComponent();

            _location = location;

            // Coordinate.Y is latitude and Coordinate.X is longitude.
            Latitude.Text = Utility.GetLatLonDescription(location.Coordinate.Y);
            Longitude.Text = Utility.GetLatLonDescription(location.Coordinate.X);
            // With no altitude, the third grid row is collapsed to zero height to hide its label.
            if (location.Altitude != null)
                Altitude.Text = Utility.GetAltitudeDescription(location.Altitude.Value);
            else
                LocationGrid.RowDefinitions[2].Height = 0;

        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);
        }

        private void Filename_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shared by the name and description entries, so both are capped at MAXLEN_NAME.
            // Restoring the old text raises TextChanged again with the shorter value.
            if (e.NewTextValue.Length > MAXLEN_NAME)
            {
                ((Entry)sender).Text = e.OldTextValue;
            }

            // Checks the name entry whichever entry fired, so Save stays enabled only while the
            // name has non-blank text.
            SaveButton.IsEnabled = !string.IsNullOrWhiteSpace(WaypointName.Text);
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            await Guard.LogOnExceptionAsync("GpxWaypointPropertiesPage.Save_Clicked", async () =>
            {
                App.Current.TrackRecorder.CurrentTrack.AppendWaypoint(new GpxWaypoint()
                {
                    Coordinate = _location.Coordinate,
                    Elevation = _location.Altitude,
                    Name = WaypointName.Text.Trim(),
                    Description = !string.IsNullOrWhiteSpace(WaypointDescription.Text) ? WaypointDescription.Text.Trim() : null
                });

                // Runs only after the append succeeds; if it throws, the page stays open.
                await Navigation.PopAsync(true);
            });
        }
    }
}
