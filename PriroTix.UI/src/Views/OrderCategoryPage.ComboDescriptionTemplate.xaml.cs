using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class OrderCategoryPage : BasePage
    {
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clears the private Page field _invalidateSizeEnabled by reflection so the page stops
            // reacting to child size changes once it is off screen. Where the Xamarin.Forms version
            // has no such field, nothing is cleared.
            typeof(Xamarin.Forms.Page).GetField("_invalidateSizeEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.SetValue(this, false);
        }

        private DataTemplate CreateComboDescriptionTemplate()
        {
            return new DataTemplate(() =>
            {
                var stack = new StackLayout() { Spacing = 0 };
                var descLabel = new Simplicity.UI.XF.Label()
                {
                    TextColor = (Color)FindResource("Grey60"),
                    Style = FindResource("Support2") as Style,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                };
                descLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, nameof(ComboDescription.Description));

                stack.Children.Add(descLabel);
                return stack;
            });
        }

        /// <summary>
        /// Page-level resources take precedence; otherwise the application dictionary is used,
        /// whose indexer throws KeyNotFoundException for an unknown key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
