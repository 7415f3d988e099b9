/*
 * Exercises Simplicity.UI.XF navigation on the PhonePlatform host: a popup dialog that returns the
 * pressed button's result, an animated page push and pop, and NavigationBar actions that either
 * reach a handler or go back. Each test starts a bare Application through StartApp and then drives
 * the UI loop with RunUntil or RunUntilIdle, both bounded by the shared ten-second Timeout. A
 * RunUntil that returns false fails the test through Assert.True.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PhoneHost;
using Simplicity.UI.XF;
using Simplicity.UI.XF.PageAnimations;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.SimplicityUI
{
    public class NavigationTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        /// <summary>Starts an application showing <paramref name="mainPage"/> on the phone, with the popups over it.</summary>
        private static void StartApp(Page mainPage)
        {
            // Gives PhonePlatform the popup stack to read; the dialog test then expects
            // CurrentPage to be the popup while it is shown.
            PhonePlatform.PopupStack = () => PopupNavigation.Instance.PopupStack;
            PhonePlatform.StartApplication(() => new Application { MainPage = mainPage });
            PhonePlatform.RunUntilIdle(Timeout);
        }

        [Fact]
        public void PopupDialogReturnsTheResultOfItsButtonAndLeavesThePopupStack()
        {
            StartApp(new ContentPage());
            var popup = new DefaultPopupPage("Title", "Message", "Cancel", "OK");

            // The task is left unawaited so the test can press a button and then pump the loop
            // until it completes.
            Task<PopupDialogResult> dialog = popup.ShowDialogAsync();
            Assert.True(PhonePlatform.RunUntil(() => PhonePlatform.CurrentPage == popup, Timeout));
            Assert.Same(popup, PopupNavigation.Instance.PopupStack.Single());

            // Single requires exactly one button labelled OK.
            Xamarin.Forms.Button ok = popup.Descendants().OfType<Xamarin.Forms.Button>().Single(button => button.Text == "OK");
            ((IButtonController)ok).SendClicked();

            Assert.True(PhonePlatform.RunUntil(() => dialog.IsCompleted, Timeout));
            Assert.Equal(PopupDialogResult.Ok, dialog.Result);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.NotSame(popup, PhonePlatform.CurrentPage);
        }

        [Fact]
        public void PushedPageRaisesAnimationFinishedAfterItsAnimationAndIsOnTop()
        {
            var navigationPage = new AnimationNavigationPage(new ContentPage());
            StartApp(navigationPage);
            var page = new AnimatedContentPage { PageAnimation = new SlidePageAnimation { Subtype = AnimationSubtype.SlideFromBottom } };
            double? slidOffset = null;
            // TranslationY is recorded when AnimationFinished fires, to show where the animation
            // left the page.
            page.AnimationFinished += (sender, e) => slidOffset = page.TranslationY;

            // A fixed 360 by 640 layout gives the slide a known height, so the offset after
            // popping can be checked against 640.
            page.Layout(new Rectangle(0, 0, 360, 640));
            Task push = navigationPage.PushAsync(page);
            Assert.True(PhonePlatform.RunUntil(() => push.IsCompleted, Timeout));

            // The page slid up from the bottom and was in place when AnimationFinished came.
            Assert.Equal(0, slidOffset);
            Assert.Same(page, navigationPage.CurrentPage);
            Assert.Same(page, PhonePlatform.CurrentPage);

            // Popping runs the slide back down before the page leaves, then raises it again.
            slidOffset = null;
            Task pop = navigationPage.PopAsync();
            Assert.True(PhonePlatform.RunUntil(() => pop.IsCompleted, Timeout));
            // After the pop's slide down, the page sits a full height of 640 below its place; the
            // comparison uses three decimals.
            Assert.Equal(640, slidOffset.Value, 3);
            Assert.DoesNotContain(page, navigationPage.Navigation.NavigationStack);
        }

        [Fact]
        public void NavigationBarTapReachesItsHandlerAndAnUnhandledBackTapGoesBack()
        {
            var navigationPage = new Simplicity.UI.XF.NavigationPage(new ContentPage());
            StartApp(navigationPage);
            var bar = new NavigationBar { TitleText = "Title", LeftActionLabelText = "Back", RightActionImageSource = "close.png" };
            var page = new ContentPage { Content = bar };
            // The page is pushed without animation and not awaited; RunUntilIdle lets the push
            // finish before the bar is tapped.
            navigationPage.PushAsync(page, false);
            PhonePlatform.RunUntilIdle(Timeout);

            HandledEventArgs rightArgs = null;
            bar.RightActionTapped += (sender, e) => rightArgs = e;
            TapAction(bar, left: false);
            Assert.NotNull(rightArgs);

            // A handler takes the back tap over: the page stays.
            int leftTaps = 0;
            EventHandler<HandledEventArgs> onLeft = (sender, e) => leftTaps++;
            bar.LeftActionTapped += onLeft;
            TapAction(bar, left: true);
            PhonePlatform.RunUntilIdle(Timeout);
            Assert.Equal(1, leftTaps);
            Assert.Same(page, navigationPage.CurrentPage);

            // With none, the bar goes back itself.
            bar.LeftActionTapped -= onLeft;
            TapAction(bar, left: true);
            Assert.True(PhonePlatform.RunUntil(() => navigationPage.CurrentPage != page, Timeout));
        }

        /// <summary>Taps the bar's left action (the one with a label) or its right one, as a finger would.</summary>
        private static void TapAction(View bar, bool left)
        {
            // Picks the one descendant with gesture recognizers whose own descendants contain a
            // Label exactly when left is true: the left action carries the Back label and the
            // right one only an image. Single throws unless exactly one view matches.
            View action = bar.Descendants().OfType<View>().Single(view => view.GestureRecognizers.Any()
                && view.Descendants().OfType<Xamarin.Forms.Label>().Any() == left);
            action.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(action);
        }
    }
}
