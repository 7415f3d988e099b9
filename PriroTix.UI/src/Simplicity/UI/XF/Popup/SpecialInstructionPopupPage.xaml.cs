/*
 * Shows order notes for editing in a popup: the constructor keeps the given text, OnAppearing puts
 * it in the SpecialInstructions control and picks the button caption, and the click handler copies
 * the edited text into Result before closing with OK.
 */
using Simplicity.UI.XF.Popup;
using PriroTix.AppResources;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderNotesPopupPage : PopupPage
    {
        private string m_SpecialInstructions = null;
        public OrderNotesPopupPage(string specialInstruction)
        {
            InitializeComponent();

            // Held until OnAppearing, which is where the XAML control gets filled.
            m_SpecialInstructions = specialInstruction;
        }

        public string Result { get; set; }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            SpecialInstructions.Text = m_SpecialInstructions;

            // Null or empty text gets the Add caption; any other text, such as "x", gets Update.
            if (string.IsNullOrEmpty(SpecialInstructions.Text))
            {
                AddUpdateButton.Text = OrderPage.SpecialInstruction_Popup_AddButton;
            }
            else
            {
                AddUpdateButton.Text = OrderPage.SpecialInstruction_Popup_UpdateButton;
            }

        }
        protected override Task OnAppearingAnimationEndAsync()
        {
            return Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }

        async void AddButton_Clicked(object sender, EventArgs e)
        {
            // Result is set before the dialog completes, so it is already in place when the OK
            // result is reported.
            Result = SpecialInstructions.Text;
            await CompleteDialogAsync(PopupDialogResult.OK);
        }
    }
}
