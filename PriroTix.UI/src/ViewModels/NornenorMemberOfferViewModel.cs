using System;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// View model for one member offer: its barcode or image, its redemption text, and adding it
    /// to the mobile order as the cart's discount.
    /// </summary>
    public class NornenorMemberOfferViewModel : BaseViewModel
    {
        public NornenorMemberOfferViewModel()
        {
        }

        public NornenorMemberOfferViewModel(Voucher voucher)
        {
            Voucher = voucher;
        }

        public ICommand AddToMobileOrderCommand => new Command(AddToMobileOrder);
        public ICommand CloseCommand => new Command(async () => await BackPreviousPageAsync());
        public ICommand ShowTermsAndConditionsCommand => new Command(ShowTermsAndConditions);

        public Voucher Voucher { get; }

        /// <summary>
        /// An offer with a code shows it as a barcode; one without shows its detail image instead.
        /// </summary>
        public bool HasVoucherCode => !string.IsNullOrEmpty(Voucher?.VoucherCode);
        public string BarcodeData => Voucher?.VoucherCode;
        public string VoucherDetailImageUrl => Voucher?.Images?.Detail ?? Voucher?.VoucherImageURL;
        public string VoucherRedemptionTitle => Voucher?.VoucherRedemptionTitle;
        public string VoucherRedemptionDescription => Voucher?.VoucherRedemptionDescription;
        public bool OnlineOrdersEnabled => Voucher != null && (Modules?.RemoteOrder ?? false);

        /// <summary>
        /// The offer becomes the cart's discount item (one at a time); the cart sends its code with
        /// the order.
        /// </summary>
        private void AddToMobileOrder()
        {
            if (Voucher == null)
                return;

            ApplicationModel.Instance.Cart.DiscountItem = Voucher;
            NavigateFromTap(PageType.Cart);
        }

        private async void ShowTermsAndConditions()
        {
            AnalyticsHelper.TrackPopup(PromptType.EventOccurred, GeneralPromptType.Neutral);
            await PopupMessage.ShowMessage(string.Empty, Voucher?.VoucherConditions ?? "", (Action)null, null, null);
        }
    }
}
