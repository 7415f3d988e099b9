/*
 * Builds the item template for the order category page's category pills. Each item gets its own
 * stack layout holding one rounded button. The button's text, style and command parameter bind to
 * the item, and its command binds to the page element named "OrderCategory". Corner radius depends
 * on the platform.
 */
namespace PriroTix.UI.Views
{
    using Microsoft.AppCenter.Crashes;
    using PriroTix.UI.Behaviors;
    using PriroTix.UI.Services;
    using PriroTix.UI.ViewModels;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using PriroTix.AppResources;
    using FFImageLoading;
    using FFImageLoading.Work;

    public partial class OrderCategoryPage : BasePage
    {
        private DataTemplate CreateCategoryPillTemplate()
        {
            // The factory runs once for each displayed item, so no two pills share a layout or
            // button.
            return new DataTemplate(() =>
            {
                var pillLayout = new StackLayout
                {
                    Spacing = 0
                };

                var pillButton = new Simplicity.UI.XF.Button
                {
                    CornerRadius = GetCategoryPillCornerRadius(),
                    Margin = new Thickness(8, 0)
                };

                pillButton.SetBinding(Button.TextProperty, nameof(CategoryPill.CategoryName));
                pillButton.SetBinding(VisualElement.StyleProperty, new Binding(nameof(CategoryPill.CategoryPillStyle), BindingMode.OneWay));
                // The pill's own binding context is the item, so the command is reached through
                // the named element's BindingContext instead.
                pillButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.CategorySelectedCommand", source: this.FindByName<Element>("OrderCategory")));
                pillButton.SetBinding(Button.CommandParameterProperty, nameof(CategoryPill.CategoryId));

                pillLayout.Children.Add(pillButton);
                return pillLayout;
            });
        }

        private static int GetCategoryPillCornerRadius()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return 25;
                case Device.iOS:
                    return 19;
                default:
                    // Other platforms fall back to the default value of Button's CornerRadius
                    // property, cast to int.
                    return (int)Button.CornerRadiusProperty.DefaultValue;
            }
        }
    }
}
