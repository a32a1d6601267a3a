/*
 * Checks the app's custom controls: LabelScrollView stepping through its options, PickerView
 * mirroring and opening its inner Picker, and PopupLayout sliding its child in and out. Taps go
 * straight to a view's tap recognizers. Clicks counts the click sound effects the activity's
 * content view has played, so a test can tell a tap that acted from one that was ignored. Parts of
 * each control are looked up by the names their XAML gives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elverex.AnyMap;
using Elverex.AnyMap.Droid;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class ControlTests : AppTest
    {
        public ControlTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// The count covers the whole content view, so the totals asserted in a test are
        /// cumulative.
        /// </summary>
        private static int Clicks => MainActivity.Current.FindViewById(Android.Resource.Id.Content).PlayedSoundEffects.Count(s => s == Android.Views.SoundEffects.Click);

        private static void Tap(View view)
        {
            // Only TapGestureRecognizers are fired, with the view as sender; a view without one
            // ignores the tap.
            foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                recognizer.SendTapped(view);
        }

        [Fact]
        public void LabelScrollViewMovesBetweenOptionsWithAClickAndDimsItsArrowsAtTheEnds()
        {
            var view = new LabelScrollView
            {
                Options = new List<LabelScrollOption> { new LabelScrollOption("Walk", "icon-previous.png"), new LabelScrollOption("Cycle", "icon-next.png") }
            };
            var changes = 0;
            view.SelectedIndexChanged += (sender, e) => changes++;
            var next = view.FindByName<Image>("NextButton");
            var previous = view.FindByName<Image>("PrevButton");
            // At the first option the previous arrow is dimmed to 0.4 and the next arrow is at
            // full opacity.
            Assert.Equal(("Walk", 0.4, 1.0), (view.FindByName<Label>("OptionText").Text, previous.Opacity, next.Opacity));

            // A tap on next moves to index 1, plays one click and raises one event; the arrows
            // then swap their opacity.
            Tap(next);
            Assert.Equal((1, 1, 1), (view.SelectedIndex, changes, Clicks));
            Assert.Equal(("Cycle", 1.0, 0.4), (view.FindByName<Label>("OptionText").Text, previous.Opacity, next.Opacity));
            Assert.NotNull(view.FindByName<Image>("OptionImage").Source);

            // At the end a tap does nothing: no click, no event.
            Tap(next);
            Assert.Equal((1, 1, 1), (view.SelectedIndex, changes, Clicks));
            // Going back to index 0 adds the second event and the second click.
            Tap(previous);
            Assert.Equal((0, 2, 2), (view.SelectedIndex, changes, Clicks));
            Assert.Equal("Walk", view.FindByName<Label>("OptionText").Text);
        }

        [Fact]
        public void PickerViewShowsTheChosenItemReRaisesTheEventAndOpensOnATap()
        {
            var view = new PickerView { Title = "Units" };
            view.Items.Add("Metric");
            view.Items.Add("US");
            object sender = null;
            view.SelectedIndexChanged += (s, e) => sender = s;
            var picker = view.FindByName<Picker>("Picker");
            var focusRequests = 0;
            picker.FocusChangeRequested += (s, e) => focusRequests++;

            // Setting the index updates the label to the chosen item and raises
            // SelectedIndexChanged with the PickerView rather than the inner Picker as sender. It
            // also passes the title and index on to the inner Picker.
            view.SelectedIndex = 1;
            Assert.Equal("US", view.FindByName<Label>("PickerLabel").Text);
            Assert.Same(view, sender);
            Assert.Equal(("Units", 1), (picker.Title, picker.SelectedIndex));

            // A tap on the label plays a click and asks for focus on the inner Picker.
            Tap(view.FindByName<Label>("PickerLabel"));
            Assert.Equal(1, Clicks);
            Assert.Equal(1, focusRequests);
        }

        [Fact]
        public void PickerViewWithNothingChosenShowsAnEmptyLabel()
        {
            var view = new PickerView();
            view.Items.Add("Metric");
            view.SelectedIndex = 0;

            // Index -1 clears the label to an empty string instead of keeping the old item.
            view.SelectedIndex = -1;
            Assert.Equal("", view.FindByName<Label>("PickerLabel").Text);
        }

        [Fact]
        public async Task PopupLayoutSlidesItsChildDownAndOut()
        {
            var child = new Label { Text = "prompt" };
            var layout = new PopupLayout { WidthRequest = 300, HeightRequest = 120 };
            layout.Children.Add(child);
            // The layout is shown on a pushed page and stays hidden until it is slid down.
            await App.MainPage.Navigation.PushAsync(new ContentPage { Content = layout });
            Assert.False(layout.IsVisible);

            await layout.SlideDown();
            Assert.True(layout.IsVisible);
            // The child is placed its own height, 120, above the top and translated 120 down,
            // which brings it into view.
            Assert.Equal(new Rectangle(0.5, -120, 300, 120), AbsoluteLayout.GetLayoutBounds(child));
            Assert.Equal(120, child.TranslationY);

            // Sliding out hides the layout and puts the translation back to 0.
            await layout.SlideOut();
            Assert.False(layout.IsVisible);
            Assert.Equal(0, child.TranslationY);
        }
    }
}
