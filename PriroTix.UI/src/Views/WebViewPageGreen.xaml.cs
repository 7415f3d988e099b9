/*
 * Same web-view page as the white variant, but styled with a dark status bar and green background
 * and without a payment message. Each constructor or SourceUrl assignment builds a fresh
 * WebViewViewModel, URLs claimed by RedirectHelper are handed to it while navigating, and a
 * finished load clears the busy flag.
 */
using System;
using Simplicity.UI.XF;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [QueryProperty(nameof(SourceUrl), "id")]
    public partial class WebViewPageGreen
    {
        private WebViewViewModel m_ViewModel;
        /// <summary>
        /// Read by the SourceUrl setter, so a query-supplied id reuses the handoff choice from
        /// construction; false after the dynamic-URL constructor.
        /// </summary>
        private bool m_HandoffToSite;

        public WebViewPageGreen(string id, bool handoffToSite = false)
        {
            InitializeComponent();
            m_HandoffToSite = handoffToSite;
            BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(id), m_HandoffToSite);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        public WebViewPageGreen(string id, string dynamicUrl)
        {
            InitializeComponent();

            // Always passes an empty parameter, unlike the white page, which lets callers supply
            // one.
            BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(id), dynamicUrl, "");
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
        }

        public string SourceUrl
        {
            set => BindingContext = this.m_ViewModel = new WebViewViewModel(Uri.UnescapeDataString(value), m_HandoffToSite);
        }

        private void Webview_Navigated(object sender, WebNavigatedEventArgs e)
        {
            m_ViewModel.IsBusy = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            BarHelper.StatusBarDarkBackground();
            BackgroundColor = PeltebexColor.PeltebexGreen400;
        }

        private void webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Throws UriFormatException if e.Url is not an absolute URI string.
            var navigatingUrl = new Uri(e.Url);

            if (RedirectHelper.ShouldRedirectToApp(navigatingUrl))
            {
                RedirectHelper.RedirectToPage(navigatingUrl);
                return;
            }
        }
    }
}
