using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabelScrollView : ContentView
    {
        private IList<LabelScrollOption> _options;
        private int _selectedIndex;

        public delegate void SelectedIndexChangedHandler(object sender, EventArgs e);
        public event SelectedIndexChangedHandler SelectedIndexChanged;

        public LabelScrollView()
        {
            InitializeComponent();

            PrevButton.Source = ResourceFile.ReadImageSource("icon-previous.png");
            NextButton.Source = ResourceFile.ReadImageSource("icon-next.png");
        }

        public IList<LabelScrollOption> Options
        {
            get { return _options; }
            set
            {
                _options = value;
                // Resetting the index here does not raise SelectedIndexChanged, so listeners are
                // not told when a shorter list moves the choice back to 0. A null list throws
                // here.
                if (_selectedIndex >= _options.Count)
                {
                    _selectedIndex = 0;
                }
                UpdateDisplay();
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // There is no range check, so a value outside 0..Count-1 throws in UpdateDisplay.
                // The display is refreshed before the event fires, so handlers see the new option
                // on screen.
                if (value != _selectedIndex)
                {
                    _selectedIndex = value;
                    UpdateDisplay();
                    SelectedIndexChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Call only after Options is set, because _options is null until then. With an empty list
        /// both arrows dim, since 0 &lt; -1 is false.
        /// </summary>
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

            PrevButton.Opacity = _selectedIndex > 0 ? 1.0 : 0.4;
            NextButton.Opacity = _selectedIndex < _options.Count - 1 ? 1 : 0.4;
        }

        private void OnNext(object sender, EventArgs e)
        {
            // At either end a tap does nothing, with no click and no event.
            if (SelectedIndex < _options.Count - 1)
            {
                App.Current.PlatformService.PlayKeyboardClick();
                SelectedIndex++;
            }
        }

        private void OnPrevious(object sender, EventArgs e)
        {
            if (SelectedIndex > 0)
            {
                App.Current.PlatformService.PlayKeyboardClick();
                SelectedIndex--;
            }
        }
    }
}
