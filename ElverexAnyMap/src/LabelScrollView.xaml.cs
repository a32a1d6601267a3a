/*
 * Shows one option from a list at a time, as text plus an image, and lets the user step through
 * the list with the OnPrevious and OnNext handlers. Both the Options and SelectedIndex setters
 * refresh the display through UpdateDisplay. Only the SelectedIndex setter raises
 * SelectedIndexChanged, and only when the index actually changes. UpdateDisplay reads the options
 * list, so Options must be set before the display is refreshed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelScrollView : ContentView
	{
        public delegate void SelectedIndexChangedHandler(object sender, EventArgs e);
        public event SelectedIndexChangedHandler SelectedIndexChanged;

        private IList<LabelScrollOption> _options;
        private int _selectedIndex;

        public LabelScrollView()
		{
			InitializeComponent();
            PrevButton.Source = ResourceFile.ReadImageSource("icon-previous.png");
            NextButton.Source = ResourceFile.ReadImageSource("icon-next.png");
		}

        public IList<LabelScrollOption> Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
                // The reset writes the field directly, so a shorter list moves back to the first
                // option without raising SelectedIndexChanged. An empty list leaves the index at
                // 0.
                // A null list throws here.
                if (_selectedIndex >= _options.Count)
                {
                    _selectedIndex = 0;
                }
                UpdateDisplay();
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Assigning the current index does nothing, so there is no redraw and no event.
                // The value must lie within the list, since UpdateDisplay reads that element.
                if (value != _selectedIndex)
                {
                    _selectedIndex = value;
                    UpdateDisplay();

                    // The event is raised after the display is updated, so handlers see the new
                    // option already shown.
                    SelectedIndexChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public void UpdateDisplay()
        {
            if (_options.Count > 0)
            {
                OptionText.Text = _options[_selectedIndex].Text;
                OptionImage.Source = ResourceFile.ReadImageSource(_options[_selectedIndex].ImageName);
            }
            else
            {
                OptionText.Text = "";
                OptionImage.Source = null;
            }
            // A button is dimmed to 0.4 at its end of the list. With 3 options and index 2, Next
            // is dimmed and Prev stays at 1.0. An empty list dims both buttons.
            PrevButton.Opacity = (_selectedIndex > 0) ? 1.0 : 0.4;
            NextButton.Opacity = (_selectedIndex < _options.Count - 1) ? 1.0 : 0.4;
        }

        private void OnNext(object sender, EventArgs e)
        {
            // Stepping through the property rather than the field makes each step raise
            // SelectedIndexChanged. At the last option a tap plays no click and changes nothing.
            if (this.SelectedIndex < _options.Count - 1)
            {
                App.Current.PlatformService.PlayKeyboardClick();
                this.SelectedIndex++;
            }
        }

        private void OnPrevious(object sender, EventArgs e)
        {
            if (this.SelectedIndex > 0)
            {
                App.Current.PlatformService.PlayKeyboardClick();
                this.SelectedIndex--;
            }
        }

    }
}
