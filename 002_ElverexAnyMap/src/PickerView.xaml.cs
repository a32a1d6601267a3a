using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elverex.AnyMap
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerView : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(
                nameof(Title),
                typeof(string),
                typeof(PickerModel),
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
            PickerLabel.Text = Picker.Items[Picker.SelectedIndex];
            // Re-raised with this view as sender, not the inner Picker.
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
