using System;
using System.ComponentModel;
using Simplicity.UI.XF;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartPage : BasePage
    {
        private readonly CartViewModel m_ViewModel;

        // Only really used to know if the page is currently being disappeared when we run the OrderPickerSelectIndexChanged
        // because some of these events are fired during page exit. We don't want invalid quantity changes to run during those times
        // like removing items from the cart when they shouldn't be done
        private bool m_IsPageDissapering;

        public CartPage(string categoryId)
        {
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();
            BindableLayout.SetItemTemplate(CartItems, CreateCartItemTemplate());

            BindingContext = m_ViewModel =
                new CartViewModel(categoryId);

            TotalText.PropertyChanged += TotalText_PropertyChanged;
        }

        private void TotalText_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
            {
                // A new total text can change its width, so the delivery total row is relaid to
                // fit it.
                CartTotalContainerDeliveryTotal.ForceLayout();
            }
        }

        private void ViewModelOnOrderValidated(object sender, EventArgs e)
        {
            // Pickup and delivery use different total layouts, so only the visible containers are
            // relaid after validation changes their values.
            if (m_ViewModel.ShouldPickup)
            {
                CartTotalContainer.ForceLayout();
            }
            else
            {
                CartTotalContainerDeliverySubTotal.ForceLayout();
                CartTotalContainerDeliveryFee.ForceLayout();
                CartTotalContainerDeliveryTotal.ForceLayout();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            m_IsPageDissapering = false;

            // Subscribed here and removed in OnDisappearing so a hidden page never relayouts, and
            // each appearance adds exactly one handler.
            m_ViewModel.OrderValidated += ViewModelOnOrderValidated;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Set before unsubscribing so picker index changes raised during page exit are skipped
            // by OrdersPicker_SelectedIndexChanged.
            m_IsPageDissapering = true;

            m_ViewModel.OrderValidated -= ViewModelOnOrderValidated;
        }

        private void PickerStack_Tapped(object sender, EventArgs e)
        {
            if (sender is StackLayout stackLayout)
            {
                // The tap lands on the surrounding stack, so focus is passed to any picker inside
                // it to open it.
                foreach (var child in stackLayout.Children)
                {
                    if (child is OrdersPicker)
                    {
                        child.Focus();
                    }
                }
            }
        }

        private void Editor_Unfocused(object sender, FocusEventArgs e)
        {
            // Notes are saved when the editor loses focus rather than on each keystroke.
            m_ViewModel.UpdateOrderNotes();
        }

        private void OrdersPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender is OrdersPicker picker)
            {
                // Picker events can fire while the view model is still loading; updating
                // quantities then would act on an incomplete order, so they are ignored until it
                // reports initialized.
                if (!m_ViewModel.IsInitialized)
                {
                    return;
                }

                // Only update quantities if we aren't disappearing. We don't want to update quantity
                // if we are leaving the page since it could cause issues with menu screen updates.
                if (!m_IsPageDissapering)
                {
                    m_ViewModel.UpdateQuantities();
                }
            }
        }

        private void Editor_Focused(object sender, FocusEventArgs e)
        {
        }
    }
}
