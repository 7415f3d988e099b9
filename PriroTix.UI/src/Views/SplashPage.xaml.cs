using Simplicity.UI.XF.Popup;


using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;

namespace PriroTix.UI.Views
{
    //We will show this page with the lottie animation, it will send a message to the app when it's done
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SplashPage : ContentPage
	{
		/// <summary>
		/// Sends the start message once per page built.
		/// </summary>
		public SplashPage()
		{
            InitializeComponent();
            //Set no navigation bar on this page
            NavigationPage.SetHasNavigationBar(this, false);

            //Send a message to the app that the splash screen has started
            MessagingCenter.Send(MessagingHelper.MsgObj, "SPLASH_SCREEN_STARTED");
        }
        //This is called when the lottie animation is done, send a message to the app that the animation is done
        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
            // Runs once playback ends; AutoPlay starts it.
            MessagingCenter.Send(MessagingHelper.MsgObj, "SPLASH_SCREEN_COMPLETED");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so while any popup is on the stack the
            // page stays and popups close first; only with none open does the default back
            // behaviour run.
            return PopupNavigation.Instance.PopupStack.Count > 0 || base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public bool m_DebugSplashPage = false;
        private void AnimationStack_SizeChanged(object sender, EventArgs e)
        {
            // Matches the animation height to the stack's laid-out height, so the logo fills the
            // page after every resize.
            AnimationView.HeightRequest = AnimationStack.Height;
        }
    }
}
