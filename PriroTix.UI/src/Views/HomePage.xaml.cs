/*
 * Code-behind for the home page: each constructor builds the XAML tree, attaches item templates to
 * the promotion and favourite layouts, hides the navigation bar and binds a view model chosen by
 * its argument. On appearing it marks the home tab active and runs the view model's activity-timer
 * and meal-time commands; on disappearing it stops its timed actions. Scrolling hides a header
 * label while moving down and shows it again otherwise.
 */
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : BasePage
    {
        /// <summary>
        /// Last vertical scroll offset seen; compared with the next event's offset to tell the
        /// scroll direction.
        /// </summary>
        private double m_Scroll_Y = 0;
        public HomePage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which assigns the named PromotionItems and
            // FavouriteItems layouts.
            LoadTemplates();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new HomePageViewModel();
        }

        public HomePage(bool returnedHomeAfterError)
        {
            InitializeComponent();
            LoadTemplates();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new HomePageViewModel(returnedHomeAfterError);
        }

        public HomePage(MemberLogin memberLogin)
        {
            InitializeComponent();
            LoadTemplates();
            NavigationPage.SetHasNavigationBar(this, false);
            this.BindingContext = new HomePageViewModel(memberLogin);
        }

        /// <summary>
        /// Null when the binding context is not a HomePageViewModel, which the scroll and
        /// disappearing handlers check for.
        /// </summary>
        protected HomePageViewModel ViewModel => BindingContext as HomePageViewModel;

        /// <summary>
        /// The promotion and favourite items are built in code (HomePage.PromotionAndFavouriteItems).
        /// </summary>
        private void LoadTemplates()
        {
            BindableLayout.SetItemTemplate(PromotionItems, new DataTemplate(CreatePromotionItem));
            BindableLayout.SetItemTemplate(FavouriteItems, new DataTemplate(CreateFavouriteItem));
        }

        protected override void OnAppearing()
        {

            // Only switches the tab bar when its first menu item is not already active.
            if (!ApplicationModel.Instance.TabBarViewModel.TabBarMenuItem1.IsActive)
            {
                ApplicationModel.Instance.TabBarViewModel.SetHomeActiveOnMenu();
            }

            (BindingContext as HomePageViewModel).StartUserActivityTimerCommand.Execute(null);
            (BindingContext as HomePageViewModel).CheckMealTimeAndAppDateCommand.Execute(null);

            base.OnAppearing();
        }

        private void MainPage_OnScrolled(object sender, ScrolledEventArgs e)
        {
            if (!IsDisposed && ViewModel != null)
            {
                // Example: last offset 40, new offset 60 hides the label; a new offset of 30, or 0
                // at the top, shows it.
                if ((e.ScrollY > 0) && m_Scroll_Y < e.ScrollY)
                {
                    if (((HomePageViewModel)BindingContext).ShowUnAuthItems)
                    {
                        TextLogin.IsVisible = false;
                    }
                    else
                    {
                        TextNornenor.IsVisible = false;
                    }
                }
                else
                {
                    if (((HomePageViewModel)BindingContext).ShowUnAuthItems)
                    {
                        TextLogin.IsVisible = true;
                    }
                    else
                    {
                        TextNornenor.IsVisible = true;
                    }
                }

                // Saved after every event so the next comparison uses it.
                m_Scroll_Y = e.ScrollY;
            }
        }

        protected override void OnDisappearing()
        {
            ViewModel?.StopTimedAction();
            ViewModel?.StopTrackingTimedAction();
            base.OnDisappearing();
        }
    }
}
