/*
 * Builds in code the item template for the combo page's choice groups. Each group becomes a
 * vertical stack holding a header, a wrapping flex layout of options drawn with a shared resource
 * template, and two red requirement messages. The messages' visibility is bound to the group's
 * flags. All styling comes through FindStaticResource, which checks the page's resources before
 * the application's.
 */
using Newtonsoft.Json;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    public partial class ComboPage : BasePage
    {
        private DataTemplate CreateComboChoiceItemsTemplate()
        {
            // The factory runs once per bound item, so each group gets its own controls, and
            // bindings resolve against that item's ComboChoiceItems properties.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                // The whole group, header included, is shown or hidden from the header value
                // through the converter, so a group with an empty header can be hidden as one
                // block.
                container.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(
                        nameof(ComboChoiceItems.ComboOptionsHeader),
                        converter: (IValueConverter)FindStaticResource("EmptyValueToBooleanConverter")));

                var headerLabel = new Simplicity.UI.XF.Label
                {
                    Style = (Style)FindStaticResource("XSHeading4"),
                    TextColor = (Color)FindStaticResource("Black"),
                    Margin = new Thickness(6, 0, 0, 0)
                };
                headerLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, nameof(ComboChoiceItems.ComboOptionsHeader));
                container.Children.Add(headerLabel);

                // Wrap with SpaceBetween spreads options along a row and moves to a new row when
                // the width runs out.
                var optionsLayout = new Simplicity.UI.XF.FlexLayout
                {
                    Wrap = FlexWrap.Wrap,
                    AlignContent = FlexAlignContent.Start,
                    AlignItems = FlexAlignItems.Start,
                    JustifyContent = FlexJustify.SpaceBetween
                };
                optionsLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ComboChoiceItems.ComboOptions));
                // SetValue rather than a binding, because every group shares the same option
                // template object.
                optionsLayout.SetValue(BindableLayout.ItemTemplateProperty, FindStaticResource("DefaultTemplate"));
                container.Children.Add(optionsLayout);

                // Both messages are always added; only their bound flags decide which one, if any,
                // is shown.
                var atLeastOneLabel = CreateRequiredMessageLabel(
                    PriroTix.AppResources.OrderCustomisationPage.Build_Extra_Option_Required_Message);
                atLeastOneLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ComboChoiceItems.ComboOptionsMustBeSelectedAtLeastOne));
                container.Children.Add(atLeastOneLabel);

                var onlyOneLabel = CreateRequiredMessageLabel(
                    PriroTix.AppResources.OrderCustomisationPage.Build_Extra_Option_Required_Message_OnlyOne);
                onlyOneLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ComboChoiceItems.ComboOptionsMustBeSelectedOnlyOne));
                container.Children.Add(onlyOneLabel);

                return container;
            });
        }

        private Simplicity.UI.XF.Label CreateRequiredMessageLabel(string text)
        {
            var label = new Simplicity.UI.XF.Label
            {
                Margin = new Thickness(0, 10, 0, 8),
                FontSize = 14,
                FontFamily = (string)FindStaticResource("PeltebexSixInch"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindStaticResource("TomatoRed")
            };
            label.SetValue(Simplicity.UI.XF.Label.LineHeightDPProperty, 24d);
            label.SetValue(Simplicity.UI.XF.Label.TextProperty, text);
            return label;
        }

        /// <summary>
        /// Page keys shadow application keys. A key missing from both returns null, which leaves
        /// reference-typed casts null but makes the Color casts throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
