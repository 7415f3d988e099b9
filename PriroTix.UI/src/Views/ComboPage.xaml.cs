/*
 * Shows a combo for configuration, built either from build and combo ids with an optional minimum
 * price or from an existing cart item. Both constructors create their templates in code and then
 * bind a ComboViewModel. While the page is visible it listens for the view model's failed-order
 * event and scrolls the choice groups into view. When a toggle button's animation finishes, the
 * view model fills in the choice data.
 */
using System;
using Simplicity.Internationalization;
using PriroTix.AppResources;
using PriroTix.UI.Behaviors;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ScrollView = Simplicity.UI.XF.ScrollView;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComboPage : BasePage
    {
        private readonly ComboViewModel m_ViewModel;

        public ComboPage(string buildId,
                         string comboId,
                         decimal? minimumPrice,
                         PageType? targetPage = null)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            // This runs after InitializeComponent because ComboChoicesCollection only exists once
            // the XAML has loaded.
            LoadTemplates();

            BindingContext = m_ViewModel = new ComboViewModel(buildId, comboId, minimumPrice, targetPage);
        }

        public ComboPage(CartItem cartItem, PageType? targetPage = null)
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            LoadTemplates();

            BindingContext = m_ViewModel = new ComboViewModel(cartItem, targetPage);
        }

        /// <summary>
        /// The choice groups and their option tiles are built in code (ComboPage.ComboChoiceItemsTemplate,
        /// ComboPage.ComboOptionTemplate); the groups find the tile template as the "DefaultTemplate"
        /// resource.
        /// </summary>
        private void LoadTemplates()
        {
            Resources["DefaultTemplate"] = CreateComboOptionTemplate();
            BindableLayout.SetItemTemplate(ComboChoicesCollection, CreateComboChoiceItemsTemplate());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing attaches the handler only while
            // the page is shown and keeps each appearance from adding it twice.
            m_ViewModel.OrderComboFailed += ViewModelOnOrderComboFailed;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            m_ViewModel.OrderComboFailed -= ViewModelOnOrderComboFailed;
        }

        private void ViewModelOnOrderComboFailed(Object sender, EventArgs e)
        {
            // The scroll is started but not awaited, so the handler returns before the animation
            // ends.
            ComboScrollView.ScrollToAsync(ComboChoicesCollection, ScrollToPosition.End, true);
        }

        private void ToggleComboChoices_OnCompleted(object sender, EventArgs e)
        {
            // Choice data is filled in only when the completed event comes from an
            // AnimatedButtonBehavior.
            if (sender is AnimatedButtonBehavior animatedButtonBehavior)
            {
                m_ViewModel.PopulateComboChoiceData();
            }
        }
    }
}
