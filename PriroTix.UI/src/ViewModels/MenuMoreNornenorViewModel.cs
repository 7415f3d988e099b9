/*
 * Backs a submenu with five commands, each passing one fixed PageType to the inherited
 * NavigateFromTap. It keeps no state of its own, so the commands need no particular order.
 */
using System.Windows.Input;
using PriroTix.UI.Core;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class MenuMoreNornenorViewModel : BaseViewModel
    {
        /// <summary>
        /// These are expression-bodied properties, so each read builds a new Command around the
        /// same handler.
        /// </summary>
        public ICommand ViewMyNornenorCommand => new Command(ViewMyNornenor);
        public ICommand TopUpNornenorCommand => new Command(TopUpNornenor);
        public ICommand ViewActivityCommand => new Command(ViewActivity);
        public ICommand MergeCardsCommand => new Command(MergeCards);
        public ICommand ReportLostOrStolenCommand => new Command(ReportLostOrStolen);

        public MenuMoreNornenorViewModel() { }

        void ViewMyNornenor()
        {
            NavigateFromTap(PageType.ViewMyNorneNor);
        }

        void TopUpNornenor()
        {
            NavigateFromTap(PageType.TopUp);
        }

        void ViewActivity()
        {
            NavigateFromTap(PageType.ViewActvity);
        }

        void MergeCards()
        {
            NavigateFromTap(PageType.MergeCards);
        }

        void ReportLostOrStolen()
        {
            NavigateFromTap(PageType.LostOrStolenCard);
        }
    }
}
