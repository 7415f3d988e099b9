/*
 * Shows a popup that asks for a custom name for a build and returns it as a CustomOrderItem. The
 * page binds to itself, so its property setters raise change notifications for the XAML. Saving
 * checks the text entry, closes the popup, builds Result from the stored build id and the entered
 * name, then completes the dialog. The close command and the back action clear Result and complete
 * the dialog with Cancel.
 */
using Simplicity.UI.XF.Animations;
using PriroTix.UI.Services;
using PriroTix.UI.ViewModels;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Simplicity.UI.XF.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToFavouriteOrderPopupPage : PopupPage, IPopup
    {
        /// <summary>
        /// Set once in the constructor and copied into Result on save; the page never displays it.
        /// </summary>
        private readonly string m_BuildId;
        private string m_BuildName;
        private string m_BuildDescription;
        private string m_Header;
        private bool m_IsCustomNameEmpty;

        public ICommand ClosePopupCommand
        {
            get { return new Command(ClosePopup); }
        }
        public AddToFavouriteOrderPopupPage(string buildName, string buildDescription, string buildId, string header)
        {
            InitializeComponent();
            // The page is its own binding source, so XAML reads BuildName, Header and
            // IsCustomNameEmpty straight from it.
            BindingContext = this;
            m_BuildId = buildId;
            BuildName = buildName;
            BuildDescription = buildDescription;
            Header = header;
        }

        public string BuildName
        {
            get => m_BuildName;
            set
            {
                m_BuildName = value;
                OnPropertyChanged();
            }
        }

        public string BuildDescription
        {
            get => m_BuildDescription;
            set
            {
                m_BuildDescription = value;
                OnPropertyChanged();
            }
        }

        public string Header
        {
            get => m_Header;
            set
            {
                m_Header = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Becomes true when save is tried with blank text, so the page can react, and is reset to
        /// false by a valid save.
        /// </summary>
        public bool IsCustomNameEmpty
        {
            get => m_IsCustomNameEmpty;
            set
            {
                m_IsCustomNameEmpty = value;
                OnPropertyChanged();
            }
        }

        public CustomOrderItem Result { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override Task OnAppearingAnimationEndAsync()
        {
            return Content.FadeTo(1, 250);
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return Content.FadeTo(1, 250);
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            DialogResult = PopupDialogResult.Ok;
            // Whitespace-only text counts as blank; the popup stays open and Result is left as it
            // was.
            if (string.IsNullOrWhiteSpace(AddToFavouriteOrder.Text))
            {
                IsCustomNameEmpty = true;
                return;
            }
            else
            {
                IsCustomNameEmpty = false;
            }
            // Result is filled after the pop and before CompleteDialogAsync, so whatever awaits
            // completion sees the new item.
            await PopupNavigation.Instance.PopAsync();
            Result = new CustomOrderItem()
            {
                BuildId = m_BuildId,
                Name = AddToFavouriteOrder.Text
            };
            await CompleteDialogAsync();
        }

        private async void ClosePopup()
        {
            // Cleared so a cancelled dialog never hands back an item from an earlier save.
            Result = null;
            await CompleteDialogAsync(PopupDialogResult.Cancel);
        }

        public void BackAction()
        {
            // Back navigation follows the same cancel path as the close command.
            ClosePopup();
        }
    }
}
