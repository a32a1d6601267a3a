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
    public partial class PickerView : ContentView
    {
        /// <summary>
        /// The title bindable property
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                nameof(Title),
                typeof(string),
                typeof(PickerView),
                 defaultValue: default,
                propertyChanged: OnTitleChanged);

        /// <summary>
        /// Pushes bound Title values onto the inner Picker, which backs the Title property.
        /// </summary>
        static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PickerView).Picker.Title = (string)newValue;
        }

        public PickerView()
        {
            InitializeComponent();
            PickerLabel.TextColor = App.Current.Settings.Colours.TextEntry;
        }

        /// <summary>
        /// The inner Picker's live list; changes here change the choices shown.
        /// </summary>
        public IList<string> Items => Picker.Items;

        public int SelectedIndex
        {
            get => Picker.SelectedIndex;
            set => Picker.SelectedIndex = value;
        }

        public string Title
        {
            get => Picker.Title;
            set => Picker.Title = value;
        }

        public delegate void SelectedIndexChangedHandler(object sender, EventArgs e);

        public event SelectedIndexChangedHandler SelectedIndexChanged;

        void OnSelectedIndexChanged(object sender, EventArgs args)
        {
            // The Picker is hidden, so the label is the only place the chosen entry appears.
            // A negative index means nothing is selected, so the label is cleared instead of
            // indexing the list.
            PickerLabel.Text = Picker.SelectedIndex >= 0 ? Picker.Items[Picker.SelectedIndex] : string.Empty;
            // Re-raised with this view as sender, not the inner Picker.
            // Raised after the label text is updated, so handlers read the new text.
            SelectedIndexChanged?.Invoke(this, args);
        }

        void OnTapped(object sender, EventArgs e)
        {
            App.Current.PlatformService.PlayKeyboardClick();
            // Focusing the hidden Picker opens its native selection list.
            Picker.Focus();
        }
    }
}
