/*
 * Backs a support submenu with two commands, each passing one fixed PageType (SendFeedback or FAQ)
 * to the inherited NavigateFromTap; it keeps no state of its own.
 */
using System.Windows.Input;
using PriroTix.UI.Core;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class MenuMoreSupportViewModel : BaseViewModel
    {
        public ICommand SendFeedbackCommand => new Command(SendFeedback);
        public ICommand FAQCommand => new Command(FAQ);

        public MenuMoreSupportViewModel() { }

        void SendFeedback()
        {
            NavigateFromTap(PageType.SendFeedback);
        }

        void FAQ()
        {
            NavigateFromTap(PageType.FAQ);
        }
    }
}
