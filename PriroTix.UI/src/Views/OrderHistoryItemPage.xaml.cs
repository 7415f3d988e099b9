/*
 * Shows a completed, upcoming or cancelled order through an OrderHistoryItemViewModel set as the
 * binding context, with the navigation bar hidden. When the view model raises DataLoaded, the page
 * sets its Title from the view model's PageTitle, shortened to 30 characters plus an ellipsis, and
 * copies the status bar height into the header height. OnAppearing also sets the header height,
 * and OnDisappearing removes the DataLoaded handler.
 */
using PriroTix.UI.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryItemPage : BasePage
    {
        private readonly OrderHistoryItemViewModel m_ViewModel;
        private const int TitleMaxChar = 30;

        public OrderHistoryItemPage(CompletedOrder order)
        {
            InitializeComponent();
            BindingContext = m_ViewModel = new OrderHistoryItemViewModel(order);
            NavigationPage.SetHasNavigationBar(this, false);
            m_ViewModel.DataLoaded += ViewModelOnDataLoaded;
        }

        public OrderHistoryItemPage(UpcomingOrder order)
        {
            InitializeComponent();
            BindingContext = m_ViewModel = new OrderHistoryItemViewModel(order);
            NavigationPage.SetHasNavigationBar(this, false);
            m_ViewModel.DataLoaded += ViewModelOnDataLoaded;
        }

        public OrderHistoryItemPage(CancelledOrder order)
        {
            InitializeComponent();
            BindingContext = m_ViewModel = new OrderHistoryItemViewModel(order);
            NavigationPage.SetHasNavigationBar(this, false);
            m_ViewModel.DataLoaded += ViewModelOnDataLoaded;
        }

        private void ViewModelOnDataLoaded(object sender, EventArgs e)
        {
            // The title is set from the view model's data when DataLoaded fires.
            Title = GetTitle(m_ViewModel.PageTitle);
            m_ViewModel.HeaderHeight = GetHeaderHeight();
        }

        private string GetTitle(string pageTitle)
        {
            if (string.IsNullOrEmpty(pageTitle))
                return string.Empty;

            // A 40-character title becomes its first 30 characters plus "...", 33 characters in
            // all; a title of exactly 30 characters is returned unchanged.
            return pageTitle.Length > TitleMaxChar ? Truncate(m_ViewModel.PageTitle, TitleMaxChar) + "..." : pageTitle;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The header height is set on each appearance as well as after loading.
            m_ViewModel.HeaderHeight = GetHeaderHeight();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            m_ViewModel.DataLoaded -= ViewModelOnDataLoaded;
        }

        private double GetHeaderHeight()
        {
            return m_ViewModel.StatusBarHeight;
        }

        public string Truncate(string value, int length)
        {
            if (value == null)
                return string.Empty;

            // Null becomes an empty string, and a value no longer than length is returned as it
            // is.
            return value.Length <= length ? value : value.Substring(0, length);
        }
    }
}
