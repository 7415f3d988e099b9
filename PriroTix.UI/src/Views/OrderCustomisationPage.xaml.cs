using System;
using System.Linq;
using PriroTix.UI.Behaviors;
using PriroTix.UI.Controls;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Core;
using Simplicity.UI.XF;

#pragma warning disable SL3001
namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCustomisationPage : BasePage
    {
        private readonly OrderCustomisationViewModel m_ViewModel;

        /// <summary>
        /// Creates a Order Customisation page using the specified product.
        /// </summary>
        /// <param name="masterProductId">The product to be customised and added to cart.</param>
        /// <param name="targetPage">Target page for navigation</param>
        public OrderCustomisationPage(string masterProductId, PageType? targetPage = null)
        {
            // The navigation bar is hidden before InitializeComponent, so the page never lays out
            // with it. Both constructors must keep this step.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            LoadTemplates();

            // The typed reference is kept so the event handlers can read and change view-model
            // state without casting BindingContext.
            BindingContext = m_ViewModel = new OrderCustomisationViewModel(masterProductId, targetPage);
        }

        /// <summary>
        /// Creates a Order Customisation page using the cart item.
        /// </summary>
        /// <param name="cartItem">The cart item to be loaded.</param>
        /// <param name="targetPage">Target page for navigation</param>
        public OrderCustomisationPage(CartItem cartItem, PageType? targetPage = null)
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            LoadTemplates();

            BindingContext = m_ViewModel = new OrderCustomisationViewModel(cartItem, targetPage);
        }

        /// <summary>
        /// The option tiles are built in code (OrderCustomisationPage.OptionItemTemplate); each option
        /// layout shows its list with them.
        /// </summary>
        private void LoadTemplates()
        {
            foreach (var layout in new Xamarin.Forms.Layout<View>[] { BreadOptionLayout, CheeseOptionLayout, ExtraOptionLayout, VegetableOptionLayout, SauceOptionLayout, SeasoningOptionLayout })
                BindableLayout.SetItemTemplate(layout, CreateOptionItemTemplate());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Handlers are attached here and detached in OnDisappearing, so they run only while
            // the page is on screen. Each += needs a matching -=, or a page that appears again
            // would get duplicate calls.
            m_ViewModel.OrderCustomisationFailed += ViewModelOnOrderCustomisationFailed;
            m_ViewModel.CheeseOptionSelected += ViewModelOnCheeseOptionSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_ViewModel.OrderCustomisationFailed -= ViewModelOnOrderCustomisationFailed;
            m_ViewModel.CheeseOptionSelected -= ViewModelOnCheeseOptionSelected;
        }

        /// <summary>
        /// Handles the event where an order customisation fails.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModelOnOrderCustomisationFailed(object sender, EventArgs e)
        {
            // The order of these checks sets priority. Only the first section with a failing
            // selection rule is scrolled to, so reordering them changes which section gets focus.
            if (m_ViewModel.BreadOptionsMustBeSelectedOnlyOne || m_ViewModel.BreadOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the bread option layout
                OrderCustomisationScrollView.ScrollToAsync(BreadOptionLayout, ScrollToPosition.Start, true);
            }
            else if (m_ViewModel.CheeseOptionsMustBeSelectedOnlyOne || m_ViewModel.CheeseOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the cheese option layout
                OrderCustomisationScrollView.ScrollToAsync(CheeseOptionLayout, ScrollToPosition.Start, true);
            }
            else if (m_ViewModel.ExtraOptionsMustBeSelectedOnlyOne || m_ViewModel.ExtraOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the extra option layout
                OrderCustomisationScrollView.ScrollToAsync(ExtraOptionLayout, ScrollToPosition.Start, true);
            }
            else if (m_ViewModel.VegetableOptionsMustBeSelectedOnlyOne || m_ViewModel.VegetableOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the vegetable option layout
                OrderCustomisationScrollView.ScrollToAsync(VegetableOptionLayout, ScrollToPosition.Start, true);
            }
            else if (m_ViewModel.SauceOptionsMustBeSelectedOnlyOne || m_ViewModel.SauceOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the sauce option layout
                OrderCustomisationScrollView.ScrollToAsync(SauceOptionLayout, ScrollToPosition.Start, true);
            }
            else if (m_ViewModel.SeasoningOptionsMustBeSelectedOnlyOne || m_ViewModel.SeasoningOptionsMustBeSelectedAtLeastOne)
            {
                // Move the focus to the seasoning option layout
                OrderCustomisationScrollView.ScrollToAsync(SeasoningOptionLayout, ScrollToPosition.Start, true);
            }
        }

        /// <summary>
        /// Handles the event where the checked state of a cheese option is changed.
        /// </summary>
        /// <param name="sender">The CheckBox sender.</param>
        /// <param name="e"></param>
        private void CheeseOption_OnCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Only checking a cheese option is handled. Unchecking one leaves the cheese checkbox
            // as it is.
            if (!e.Value)
                return;

            var selectedCheeseOptions = m_ViewModel.CheeseOptions.Where(x => x.IsSelected).ToList();

            // Whichever branch runs, CheeseCheckBox ends up disabled.
            // ViewModelOnCheeseOptionSelected is what enables it again.
            if (!selectedCheeseOptions.Any())
            {
                CheeseCheckBox.IsEnabled = false;
            }
            else
            {
                m_ViewModel.UnSelectAllCheeseOptions();
                CheeseCheckBox.IsEnabled = false;
            }
        }

        /// <summary>
        /// Handles the event where the cheese checkbox is tapped.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheeseCheckBox_OnTapped(object sender, EventArgs e)
        {
            // When NoCheeseSelected is true, the tap is left alone. Otherwise the checkbox is
            // forced back to checked and locked.
            if (m_ViewModel.NoCheeseSelected)
                return;

            CheeseCheckBox.IsChecked = true;
            CheeseCheckBox.IsEnabled = false;
        }

        /// <summary>
        /// Handles the the cheese option is selected event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModelOnCheeseOptionSelected(object sender, EventArgs e)
        {
            // This reverses the disabling done by the cheese handlers above.
            CheeseCheckBox.IsEnabled = true;
        }

        /// <summary>
        /// Handles the build toggled event .
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleBuild_OnCompleted(object sender, EventArgs e)
        {
            if (sender is AnimatedButtonBehavior button)
            {
                m_ViewModel.PopulateBuildData();
            }
        }

        private void OrderCustomisationScrollView_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            var isComboViewVisible = false;

            // Visibility is only measured when the combo is both enabled and available, so the
            // seen flag cannot be set otherwise.
            if (sender is Xamarin.Forms.ScrollView scrollView
                && m_ViewModel.IsComboEnabled
                && m_ViewModel.IsComboAvailable)
            {
                // Detect the scroll view offset
                var scrollViewOffset = e.ScrollY;
                var visibleHeightScrollView = scrollView.Bounds.Height;

                var viewTranslationY = 0.0;
                // The footer height plus 20 is passed as the view height. For example, a 60-unit
                // footer gives 80.
                var viewHeight = footer.Bounds.Height + 20;
                var childrenTop = ((StackLayout)GridButtonCombo.Parent).Bounds.Y;
                var childrenHeight = ((StackLayout)GridButtonCombo.Parent).Bounds.Height;

                var percentageViewVisible = ViewHelper.IsItemInScrollViewVisibleArea(scrollViewOffset,
                    visibleHeightScrollView,
                    viewTranslationY, viewHeight,
                    childrenTop,
                    childrenHeight);

                // The visible amount is scaled by 100 and compared with the threshold. For
                // example, 0.45 becomes 45, which reaches a threshold of 40. The flag is only ever
                // set to true here and is never cleared.
                if ((percentageViewVisible * 100) >= m_ViewModel.PercentageComboViewThreshold)
                {
                    m_ViewModel.ComboViewHasBeenSeen = true;
                }

            }
        }
    }
}
#pragma warning restore SL3001
