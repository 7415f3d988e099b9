/*
 * Supplies the delete-account page's parameterless constructor, which only builds the XAML-defined
 * controls and sets no binding context.
 */
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using PriroTix.AppResources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF.Popup;

namespace PriroTix.UI.Views
{
    public partial class DeleteAccountPage : BasePage
    {
        public DeleteAccountPage()
        {
            InitializeComponent();
        }
    }
}
