/*
 * Drives the three feedback prompts by tapping their labels and checks where each answer leads. An
 * answer can hand on to another prompt, slide the prompt out, start an activity, open the feedback
 * page or put the next prompt off. Show hosts a prompt in a PopupLayout on a pushed page and
 * slides it in, and Tap fires the tap recognizers of the label with the given text. WaitFor polls
 * without blocking, because the prompts' handlers run on the test's own thread. Results are read
 * from the layout's visibility and children, the navigation stack,
 * ActivityThread.StartedActivities, App.Settings and the saved settings file.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Elverex.AnyMap;
using Xamarin.Forms;
using Xunit;

namespace AnyMap.Tests
{
    public class PromptTests : AppTest
    {
        public PromptTests(AppFixture fixture) : base(fixture)
        {
        }

        /// <summary>
        /// Brings the prompt in the way its caller would: the only child of a PopupLayout on a page
        /// on the navigation stack.
        /// </summary>
        private async Task<PopupLayout> Show(View prompt)
        {
            // WaitForShown waits for the child to sit at TranslationY 120, the same figure as this
            // height.
            var layout = new PopupLayout { WidthRequest = 300, HeightRequest = 120 };
            layout.Children.Add(prompt);
            await App.MainPage.Navigation.PushAsync(new ContentPage { Content = layout });
            // The slide is awaited before returning, so the caller's taps reach a prompt that has
            // finished moving in.
            await layout.SlideDown();
            return layout;
        }

        private static void Tap(View prompt, string label)
        {
            // Single throws if no label, or more than one label, carries the text, so each label
            // text must be unique within the prompt.
            var target = prompt.Descendants().OfType<Label>().Single(l => l.Text == label);
            foreach (var recognizer in target.GestureRecognizers.OfType<TapGestureRecognizer>())
                recognizer.SendTapped(target);
        }

        /// <summary>
        /// Waits without holding the test's thread: the prompts' handlers go on on it.
        /// </summary>
        private static async Task WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 5 seconds and fails the test once the deadline passes
            // with the condition still false; each delay yields the thread so handlers can run.
            for (var until = DateTime.UtcNow.AddSeconds(5); !condition(); await Task.Delay(20))
                Assert.True(DateTime.UtcNow < until, "condition not met");
        }

        /// <summary>Taps the label and waits for the prompt to slide out.</summary>
        private static Task TapAndWaitOut(PopupLayout layout, string label)
        {
            Tap(layout.Children[0], label);
            return WaitFor(() => !layout.IsVisible);
        }

        /// <summary>
        /// Shown means visible, holding exactly one child of type T (the first prompt has been
        /// replaced), and at translation 120.
        /// </summary>
        private static Task WaitForShown<T>(PopupLayout layout) where T : View =>
            WaitFor(() => layout.IsVisible && layout.Children.Single() is T && layout.Children[0].TranslationY == 120);

        [Fact]
        public async Task FeedbackPromptHandsOnToRatingOrLeaveFeedbackAndXClosesIt()
        {
            var layout = await Show(new FeedbackFlyinView());
            // GREAT hands on to the rating prompt inside the same layout; NOT SO GOOD hands on to
            // the leave-feedback prompt.
            Tap(layout.Children[0], "GREAT");
            await WaitForShown<RatingFlyinView>(layout);

            layout = await Show(new FeedbackFlyinView());
            Tap(layout.Children[0], "NOT SO GOOD");
            await WaitForShown<LeaveFeedbackFlyinView>(layout);

            layout = await Show(new FeedbackFlyinView());
            // X only slides the layout out; the feedback prompt stays as its only child.
            await TapAndWaitOut(layout, "X");
            Assert.IsType<FeedbackFlyinView>(layout.Children.Single());
        }

        [Fact]
        public async Task RatingPromptYesOpensTheStoreListingAndNotNowOrXClose()
        {
            var layout = await Show(new RatingFlyinView());
            // The same layout is slid down again after each close, so one prompt instance answers
            // NOT NOW, X and YES in turn.
            await TapAndWaitOut(layout, "NOT NOW");
            await layout.SlideDown();
            await TapAndWaitOut(layout, "X");
            // Neither NOT NOW nor X starts any activity.
            Assert.Empty(ActivityThread.StartedActivities);

            await layout.SlideDown();
            await TapAndWaitOut(layout, "YES");
            await WaitFor(() => ActivityThread.StartedActivities.Count == 1);
            // YES starts exactly one activity whose data is a market: URI for a store listing.
            Assert.StartsWith("market://details?id=", ActivityThread.StartedActivities[0].Data.ToString());
        }

        [Fact]
        public async Task LeaveFeedbackYesOpensTheFeedbackPageWhoseSendMailsSupport()
        {
            var layout = await Show(new LeaveFeedbackFlyinView());
            await TapAndWaitOut(layout, "NOT NOW");
            await layout.SlideDown();
            await TapAndWaitOut(layout, "X");

            await layout.SlideDown();
            // YES pushes LeaveFeedbackPage; filling its editor and pressing Send leaves the page.
            await TapAndWaitOut(layout, "YES");
            var navigation = App.MainPage.Navigation;
            await WaitFor(() => navigation.NavigationStack.Last() is LeaveFeedbackPage);
            var page = (LeaveFeedbackPage)navigation.NavigationStack.Last();
            page.Descendants().OfType<Editor>().Single().Text = "More maps & trails";
            page.Descendants().OfType<Button>().Single(b => b.Text == "Send").SendClicked();

            await WaitFor(() => !(navigation.NavigationStack.Last() is LeaveFeedbackPage));
            // Single also proves that only one activity was started; the expected text shows
            // spaces encoded as %20 and & as %26.
            var mail = ActivityThread.StartedActivities.Single().Data.ToString();
            Assert.Equal("mailto:support@mapsupport.example?subject=Feedback&body=More%20maps%20%26%20trails", mail);
        }

        [Fact]
        public async Task NeverPutsTheNextPromptOffByTheNeverIntervalLessTheIntervalAndSaves()
        {
            // The expected date is 365 − 30 = 335 days after today, written in the yyyyMMdd form
            // the settings file uses.
            var expected = DateTime.Now.Date.AddDays(365 - 30).ToString("yyyyMMdd");
            foreach (var prompt in new Func<View>[] { () => new RatingFlyinView(), () => new LeaveFeedbackFlyinView() })
            {
                // Each prompt runs after its own Fixture.Start, so the second prompt is not
                // affected by the first one's saved date.
                Fixture.Start();
                var layout = await Show(prompt());
                await TapAndWaitOut(layout, "NEVER");
                // NEVER sets NextRatingPromptDate in memory and also writes it to AppSettings.xml
                // as nextRatingPromptDate.
                Assert.Equal(DateTime.Now.Date.AddDays(335), App.Settings.NextRatingPromptDate);
                Assert.Contains("nextRatingPromptDate=\"" + expected + "\"", Fixture.ReadFile("AppSettings.xml"));
            }
        }
    }
}
