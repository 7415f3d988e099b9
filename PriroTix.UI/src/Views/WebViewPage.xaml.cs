/*
 * Shows a web page full-screen with a white background and light status bar, backed by a
 * WebViewViewModel built by whichever constructor or query setter ran last. URLs that
 * RedirectHelper claims for the app are handed to it while navigating, a finished load clears the
 * view model's busy flag, and the left button broadcasts a payment-complete message before its
 * default handling.
 */
using System;
using System.ComponentModel;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(SourceUrl), "id")]
    public partial class WebViewPage : BasePage
    {
        private WebViewViewModel m_ViewModel;
        /// <summary>
        /// Kept so a later SourceUrl assignment builds its view model with the same handoff choice;
        /// it stays false when the dynamic-URL constructor is used.
        /// </summary>
        private bool m_HandoffToSite;

        public WebViewPage(string id, bool handoffToSite = false)
        {
            InitializeComponent();
            m_HandoffToSite = handoffToSite;
            // The id arrives percent-encoded and is unescaped before the view model sees it.
            BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(id), m_HandoffToSite);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        public WebViewPage(string id, string dynamicUrl, string parameter = "")
        {
            InitializeComponent();

            BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(id), dynamicUrl, parameter);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }
        public WebViewPage(string title, string url, bool handoffToSite)
        {
            InitializeComponent();
            m_HandoffToSite = handoffToSite;
            BindingContext = this.m_ViewModel = new WebViewViewModel(title, url, m_HandoffToSite);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        public string SourceUrl
        {
            // Replaces the whole view model and binding context, so any state held by the previous
            // view model is dropped.
            set => BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(value), m_HandoffToSite);
        }

        private void Webview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            m_ViewModel.IsBusy = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BarHelper.StatusBarLightBackground();
            BackgroundColor = Color.White;
        }

        private void webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The Uri constructor throws if e.Url is not a well-formed absolute URI.
            var navigatingUrl = new Uri(e.Url);

            if (RedirectHelper.ShouldRedirectToApp(navigatingUrl))
            {
                RedirectHelper.RedirectToPage(navigatingUrl);
            }
        }

        public override void LeftButtonTapped(HandledEventArgs e)
        {
            // Sent before the base handler runs so subscribers learn the payment flow has ended
            // ahead of the page's default button behaviour.
            MessagingCenter.Send<Models.MessageCenterData>(Helpers.MessagingHelper.MsgObj, "PAYMENT_PROCESS_COMPLETE");
            base.LeftButtonTapped(e);
        }
    }
}
