using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    /// <summary>
    /// Picker framework class is awful so we wrap up here to simplify things.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerView
    {
        /// <summary>
        /// The title bindable property
        /// </summary>
        public static readonly BindableProperty TitleProperty;

        private IList<LabelScrollOption> _options;

        private int _selectedIndex;
        public delegate void SelectedIndexChangedHandler(object sender, EventArgs e);

        public event SelectedIndexChangedHandler SelectedIndexChanged;

        static PickerView()
        {
            // The property is declared against PickerModel rather than PickerView, yet its change
            // handler casts the bindable to PickerView.
            var type = typeof (PickerModel);
            TitleProperty = BindableProperty.Create(propertyName: "Title", returnType: typeof(string), declaringType: type, propertyChanged: OnTitleChanged);
        }

        public PickerView()
        {
            InitializeComponent();

            PickerLabel.TextColor = App.Current.Settings.Colours.TextEntry;

        }

        /// <summary>
        /// Returns the inner picker's live list, so adding to it changes the entries offered.
        /// </summary>
        public IList<string> Items { get {return Picker.Items;} }

        public int SelectedIndex
        {
            get { return Picker.SelectedIndex; }
            set 
            { 
                Picker.SelectedIndex = value;
            }
        }

        public string Title
        {
            get { return Picker.Title; }
            set { Picker.Title = value; }
        }

        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (PickerView)bindable;

            view.Picker.Title = (string)newValue;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs args)
        {
            // A negative index means nothing is selected, so the label is cleared instead of
            // indexing the list.
            PickerLabel.Text = Picker.SelectedIndex >= 0 ? Picker.Items[Picker.SelectedIndex] : string.Empty;

            // Raised after the label text is updated, so handlers read the new text.
            SelectedIndexChanged?.Invoke(this, args);            
        }

        private void OnTapped(object sender, EventArgs e)
        {
            App.Current.PlatformService.PlayKeyboardClick();
            // The picker itself is hidden; focusing it is what opens the selection list when the
            // label is tapped.
            Picker.Focus();
        }
    }
}
