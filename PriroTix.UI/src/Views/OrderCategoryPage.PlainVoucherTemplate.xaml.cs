/*
 * Builds a data template that shows a voucher as a vertical stack of its banner image, title and
 * description, each bound to properties of the item's binding context.
 */
using Xamarin.Forms;
using FFImageLoading.Forms;
using PriroTix.UI.Models;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        #region Bindable Pipes
        DataTemplate CreateVoucherTemplate()
        {
            // The factory runs once for each displayed item, so every voucher gets its own views.
            return new DataTemplate(() =>
            {
                var banner = new CachedImage();
                // The dotted path "Images.Banner" follows the nested property on the bound
                // voucher.
                banner.SetBinding(CachedImage.SourceProperty, nameof(Voucher.Images) + "." + nameof(VoucherImages.Banner));

                var title = new Label();
                title.SetBinding(Label.TextProperty, nameof(Voucher.VoucherTitle));

                var description = new Label();
                description.SetBinding(Label.TextProperty, nameof(Voucher.VoucherDescription));

                return new StackLayout
                {
                    Children = { banner, title, description }
                };
            });
        }
        #endregion
    }
}
