using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.ViewModels;
using Simplicity.UI.XF;
using PriroTix.AppResources;
using PriroTix.UI.Models;

namespace PriroTix.UI.Views
{
    /// <summary>
    /// class for Checkout page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckoutPage : BasePage
    {
        #region Private member variables

        CheckoutViewModel m_ViewModel;
        #endregion

        #region Constructor

        /// <summary>
        /// constructor for CheckoutPage
        /// </summary>
        public CheckoutPage()
        {

            InitializeComponent();
            // The page keeps its own reference to the view model so the text-changed handlers can
            // read its values without casting BindingContext.
            BindingContext = m_ViewModel = new CheckoutViewModel();
            // Hides the navigation bar when the page is pushed inside a NavigationPage.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);

            // Both frames start in the normal look, so neither is highlighted until its editor
            // gains focus.
            SetFrameOrderNotesState(DeliveryInstructionsFrame,
                                    VisualStates.Normal);
            SetFrameOrderNotesState(OrderNotesFrame,
                                      VisualStates.Normal);
        }
        #endregion

        /// <summary>
        /// Editor field is in Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Editor_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // The order notes editor raises Focused and Unfocused only for its own frame; the
            // delivery frame is left unchanged.
            SetFrameOrderNotesState(OrderNotesFrame,
                                      VisualStates.Focused);

        }
        /// <summary>
        /// Editor field is out of focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Editor_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            SetFrameOrderNotesState(OrderNotesFrame,
                                    VisualStates.Normal);
        }

        /// <summary>
        /// Delivery Instructions Editor field is in Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeliveryEditor_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            SetFrameOrderNotesState(DeliveryInstructionsFrame,
                                      VisualStates.Focused);
        }
        /// <summary>
        /// Delivery Instructions Editor field is out of Focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeliveryEditor_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            SetFrameOrderNotesState(DeliveryInstructionsFrame,
                                    VisualStates.Normal);
        }
        /// <summary>
        /// set order notes state
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="state"></param>
        private void SetFrameOrderNotesState(Simplicity.UI.XF.Frame frame,
                                             VisualStates state)
        {

            // Maps each VisualStates value to a state name that must match a visual state defined
            // on the frame in XAML. A value with no case leaves the frame in its current state.
            switch (state)
            {
                case VisualStates.Normal:
                    VisualStateManager.GoToState(frame, "NormalState");
                    break;
                case VisualStates.Focused:
                    VisualStateManager.GoToState(frame, "FocusedState");
                    break;
                case VisualStates.Error:
                    VisualStateManager.GoToState(frame, "ErrorState");
                    break;
                case VisualStates.ErrorFocused:
                    VisualStateManager.GoToState(frame, "ErrorFocusedState");
                    break;
                case VisualStates.Disabled:
                    // This name has no "State" suffix, unlike the other four.
                    VisualStateManager.GoToState(frame, "Disabled");
                    break;
            }

        }

        /// <summary>
        /// update cart delivery instructions on changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeliveryInstructionsEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reads the view model's value rather than e.NewTextValue, so the cart gets whatever
            // the binding has stored for the editor. If no cart exists the text stays only on the
            // page and is not kept anywhere.
            if (ApplicationModel.Instance.Cart != null)
                ApplicationModel.Instance.Cart.DeliveryInstructions = m_ViewModel.DeliveryInstructions;
        }

        /// <summary>
        /// update cart special instruction on changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderNotesEditor_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same rule as delivery instructions: the view model's OrderNotes is copied into the
            // cart's SpecialInstruction on every keystroke, and nothing happens while the cart is
            // null.
            if (ApplicationModel.Instance.Cart != null)
                ApplicationModel.Instance.Cart.SpecialInstruction = m_ViewModel.OrderNotes;
        }
    }
}
