/*
 * Builds the DataTemplate for the page's voucher list, creating one rounded card per item whose
 * content binds to that item while taps go to a command on the page's own binding context. Each
 * card stacks a banner (a cached image over a translucent purple backdrop, with a fixed tag in its
 * lower-left corner), then a bound title and description.
 */
using FFImageLoading.Forms;
using Simplicity.UI.XF;
using PriroTix.AppResources;
using PriroTix.UI.Controls;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Models;
using Frame = Simplicity.UI.XF.Frame;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs for each card created, so every card gets its own view tree
            // and its bindings resolve against the item set as its BindingContext.
            return new DataTemplate(() =>
            {
                // Zero padding with clipping lets the banner reach the card edges while its
                // corners are still cut to the 12-unit radius.
                MaterialFrame frameContainer = new MaterialFrame
                {
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    CornerRadius = 12,
                    Margin = new Thickness(16, 6),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Elevation = MaterialElevation.Level4
                };

                // Set up touch event
                TapGestureRecognizer g = new TapGestureRecognizer();
                // The item's BindingContext does not hold the command, so the binding sources the
                // element named "OrderCategory" and reads the command from that element's
                // BindingContext.
                g.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.VoucherTappedCommand", source: FindByName("OrderCategory")));
                // The "." path passes the whole bound item as the command parameter.
                g.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frameContainer.GestureRecognizers.Add(g);


                var stackLayoutBackground = new StackLayout() { Spacing = 0 };

                // Image Banner
                AbsoluteLayout bannerLayout = new AbsoluteLayout() { HorizontalOptions = LayoutOptions.Fill };
                // Alpha 240 out of 255 gives a nearly opaque purple that fills the 192-high banner
                // behind the image.
                var imageFrame = new Grid() { BackgroundColor = Color.FromRgba(76, 0, 106, 240), HeightRequest = 192 };
                CachedImage imageBackground = new CachedImage()
                {
                    Aspect = Aspect.AspectFill,
                };
                AbsoluteLayout.SetLayoutFlags(imageBackground, AbsoluteLayoutFlags.PositionProportional);
                // With PositionProportional the 0,0 position pins the image to the top-left while
                // 492 by 192 stay absolute sizes; AspectFill then crops the picture to fill that
                // box.
                AbsoluteLayout.SetLayoutBounds(imageBackground, new Rectangle(0, 0, 492, 192));
                imageBackground.SetBinding(CachedImage.SourceProperty, "Images.Banner");
                imageBackground.HorizontalOptions = LayoutOptions.Fill;
                imageBackground.VerticalOptions = LayoutOptions.Fill;
                // Taps on the image are not consumed by it, so the card's tap recognizer can
                // receive them.
                imageBackground.InputTransparent = true;
                bannerLayout.Children.Add(imageBackground);
                imageFrame.Children.Add(bannerLayout);

                // Voucher Tag Frame
                Frame voucherTagFrame = new Frame();
                voucherTagFrame.SetValue(Frame.HasShadowProperty, false);
                voucherTagFrame.SetValue(Frame.CornerRadiusProperty, 3f);
                voucherTagFrame.SetValue(Frame.PaddingProperty, new Thickness(4.0, 0));
                voucherTagFrame.BackgroundColor = (Color)Application.Current.Resources["OnionPurple"];
                voucherTagFrame.HorizontalOptions = LayoutOptions.Start;
                // The tag shares the banner grid's single cell, so Start and End plus the 16-unit
                // margin place it in the lower-left corner, drawn above the image because it is
                // added later.
                voucherTagFrame.VerticalOptions = LayoutOptions.End;
                voucherTagFrame.Margin = new Thickness(16);

                // Voucher Tag Text
                Simplicity.UI.XF.Label voucherTagLabel = new Simplicity.UI.XF.Label();
                // The tag text is static, identical on every card.
                voucherTagLabel.Text = CategoriesPage.NornenorMembers;
                voucherTagLabel.TextColor = Color.White;
                voucherTagLabel.Style = (Style)Application.Current.Resources["UtilitiesTag12"];

                // Add Tag to Voucher Tag Frame
                voucherTagFrame.Content = voucherTagLabel;

                // Add Voucher Tag Frame to banner
                imageFrame.Children.Add(voucherTagFrame);

                // Voucher Title
                var labelVoucherTitle = new Simplicity.UI.XF.Label();
                labelVoucherTitle.SetBinding(Simplicity.UI.XF.Label.TextProperty, "VoucherTitle");
                labelVoucherTitle.TextColor = (Color)Application.Current.Resources["Grey80"];
                labelVoucherTitle.Style = (Style)Application.Current.Resources["XSHeading3"];
                labelVoucherTitle.Margin = new Thickness(16, 16, 16, 0d);

                // Description
                var labelVoucherDescription = new Simplicity.UI.XF.Label();
                labelVoucherDescription.SetBinding(Simplicity.UI.XF.Label.TextProperty, "VoucherDescription");
                labelVoucherDescription.TextColor = (Color)Application.Current.Resources["Grey60"];
                labelVoucherDescription.Style = (Style)Application.Current.Resources["Body1Short"];
                labelVoucherDescription.Margin = new Thickness(16, 8, 16, 24);

                // Add items to voucher container
                stackLayoutBackground.Children.Add(imageFrame);
                stackLayoutBackground.Children.Add(labelVoucherTitle);
                stackLayoutBackground.Children.Add(labelVoucherDescription);

                frameContainer.Content = stackLayoutBackground;

                return frameContainer;
            });
        }
    }
}
