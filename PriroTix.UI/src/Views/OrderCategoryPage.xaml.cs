/*
 * Code-behind for a category ordering page. The constructor gives several bindable layouts their
 * item templates, creates the view model from the category id, binds the page to it and hides the
 * navigation bar. Each time the page appears, it scrolls the category pill strip so the active
 * pill is visible, retrying briefly while the pills aren't ready, and it refreshes cart data once
 * the menu is loaded. Unfocus handlers put back a default number in cleared entries in catering
 * and sides modes, and in offers mode the back button is handed to the view model.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Simplicity.UI.XF;

using PriroTix.UI.ViewModels;
using PriroTix.AppResources;
using System.ComponentModel;
using Xamarin.Essentials;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCategoryPage : BasePage
    {
        /// <summary>
        /// Created in the constructor and also set as BindingContext; the event handlers below read
        /// its mode flags and categories.
        /// </summary>
        private OrderCategoryViewModel m_ViewModel;
        // Declared in OrderCategoryPage.OtherAppPills, which is left out of the build; the values are its own.
        private static int CategoryPillRetryLimit = 3;
        /// <summary>
        /// Static, so every instance of the page shares one count; OnAppearing sets it back to
        /// zero.
        /// </summary>
        private static int CategoryPillRetry = 0;
        public OrderCategoryPage(string categoryId)
        {
            this.InitializeComponent();
            // MakeActivePillVisible indexes PillCollection.Children by a category's position in
            // Categories, so each child is read as that category's pill.
            BindableLayout.SetItemTemplate(PillCollection, CreateCategoryPillTemplate());
            BindableLayout.SetItemTemplate(ProductPairs, CreateProductItemPairTemplate());
            BindableLayout.SetItemTemplate(Vouchers, LoadDataTemplate());
            BindableLayout.SetItemTemplate(Favourites, new DataTemplate(LoadFavouritesItemTemplate));
            BindableLayout.SetItemTemplate(RecentOrders, new DataTemplate(new RecentOrderTemplateLoader { root = this }.LoadDataTemplate));
            this.BindingContext = m_ViewModel = new OrderCategoryViewModel(categoryId);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            // OnCategoryChanged sends the categories scroll view back to its top whenever the view
            // model reports a new category.
            m_ViewModel.CategoryChanged += OnCategoryChanged;
        }

        private void OnCategoryChanged(object sender, string categoryId)
        {
            // The scroll has no animation, and the returned task is not awaited.
            BuildableCategoriesScrollView.ScrollToAsync(0, 0, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting here gives each appearance the full retry budget.
            CategoryPillRetry = 0;
            MakeActivePillVisible();
            // The sticky cart, as the order landing page refreshes it (once the menu is loaded).
            if (m_ViewModel.Menu != null)
                m_ViewModel.LoadCartData(PriroTix.UI.Core.PageType.Category);
        }

        private async void MakeActivePillVisible()
        {
            bool debugMakeActivePillVissible = false;
            try
            {
                // Null while no category is marked active yet; that case goes to the retry branch.
                var category = m_ViewModel.Categories.FirstOrDefault(x => x.IsActive);
                if (category != null)
                {
                    var categoryIndex = m_ViewModel.Categories.IndexOf(category);
                    if (categoryIndex > -1)
                    {
                        var pillFlex = this.PillCollection;
                        if (pillFlex != null)
                        {
                            // If fewer pills exist than categoryIndex needs, the indexer throws
                            // ArgumentOutOfRangeException, which the catch below retries.
                            var activePillbutton = pillFlex?.Children[categoryIndex] as StackLayout;
                            if (activePillbutton != null)
                            {
                                // Pills at positions 0 to 2 are left alone; from position 3 on,
                                // the scroll view moves just far enough to show the pill.
                                if (categoryIndex > 2)
                                {
                                    await PillScrollView.ScrollToAsync(activePillbutton, ScrollToPosition.MakeVisible, false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With a limit of 3 and a count starting at 0, retries run at counts 0, 1 and
                    // 2, so there are at most four attempts, 50 ms apart.
                    if (CategoryPillRetryLimit > CategoryPillRetry)
                    {
                        CategoryPillRetry++;
                        await Task.Delay(50);
                        MakeActivePillVisible();
                    }
                }

            }
            catch (ArgumentOutOfRangeException)
            {
                // Shares one budget with the branch for no active category, so a mix of both
                // failures still stops at the same limit.
                if (CategoryPillRetryLimit > CategoryPillRetry)
                {
                    CategoryPillRetry++;
                    await Task.Delay(50);
                    MakeActivePillVisible();
                }
            }
        }

        private void NumericEntryCatering_OnUnfocused(object sender, FocusEventArgs e)
        {
            // Only in catering mode: an entry left empty gets Format.Default_Numeric_Value when it
            // loses focus.
            if (m_ViewModel.IsCatering && sender is Simplicity.UI.XF.Entry entry)
            {
                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Text = Format.Default_Numeric_Value;
                }
            }
        }

        private void NumericEntrySides_OnUnfocused(object sender, FocusEventArgs e)
        {
            // Same rule as the catering handler, applied in sides mode.
            if (m_ViewModel.IsSides && sender is Simplicity.UI.XF.Entry entry)
            {
                if (string.IsNullOrEmpty(entry.Text))
                {
                    entry.Text = Format.Default_Numeric_Value;
                }
            }
        }

        public override void BackButtonTapped(HandledEventArgs e)
        {
            // In offers mode the view model's GoBack handles the press, and setting Handled keeps
            // the base page from acting on it.
            if (m_ViewModel.IsOffers)
            {
                m_ViewModel.GoBack();
                e.Handled = true;
            }
            else
            {
                base.BackButtonTapped(e);
            }
        }

    }
}
