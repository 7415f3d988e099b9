/*
 * Builds one row of the reorder list in code: a left column with name and price, ingredients and
 * energy, any combo parts, then a quantity picker and a customise link; a selection check box on
 * the right; and a one-unit separator below. Texts, visibility, picker items and the check state
 * come from bindings with relative paths, so they resolve against whatever binding context the
 * returned view is given. Styles and colours are looked up by key through GetStaticResource, which
 * tries the page dictionary before the application one. Picker changes, taps on the quantity area
 * and check box clicks go to handlers on the page.
 */
using System;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using UILabel = Simplicity.UI.XF.Label;
using PickerConfig = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;
using PickerUpdateMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode;

namespace PriroTix.UI.Views
{
    public partial class ReorderPage : BasePage
    {
        public ReorderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Yields null, not an exception, when BindingContext is unset or is not a
        /// ReorderViewModel, so callers must check for null.
        /// </summary>
        ReorderViewModel ViewModel
        {
            get => BindingContext as ReorderViewModel;
        }

        /// <summary>
        /// Page resources win over application resources that share a key. The fallback uses the
        /// application dictionary's indexer with no check, so a key missing from both is not caught
        /// here. A stored value of another type makes the cast throw.
        /// </summary>
        T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        View CreateReorderItemView()
        {
            var nameAndSizeLabel = new UILabel
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = GetStaticResource<Style>("XSSubhead")
            };
            nameAndSizeLabel.SetBinding(UILabel.TextProperty, "NameAndSize");
            // Set as a local value after Style, so it takes precedence over any text colour the
            // style sets. Every other label here does the same.
            nameAndSizeLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("Grey80"));

            var priceLabel = new UILabel
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = GetStaticResource<Style>("Body1Short"),
                MinimumWidthRequest = 200
            };
            priceLabel.SetBinding(UILabel.TextProperty, "FormattedPrice");
            priceLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("Grey80"));

            var titleStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            titleStack.Children.Add(nameAndSizeLabel);
            titleStack.Children.Add(priceLabel);

            var ingredientsLabel = new UILabel
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = GetStaticResource<Style>("Support2")
            };
            ingredientsLabel.SetBinding(UILabel.TextProperty, "Ingredients");
            ingredientsLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("Grey60"));

            var energyLabel = new UILabel
            {
                Margin = new Thickness(20, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Style = GetStaticResource<Style>("Support2"),
                MinimumWidthRequest = 200
            };
            energyLabel.SetBinding(UILabel.TextProperty, "FormattedEnergy");
            energyLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("Grey60"));

            var detailsStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            detailsStack.Children.Add(ingredientsLabel);
            detailsStack.Children.Add(energyLabel);

            var comboStack = new StackLayout
            {
                Spacing = 8,
                Margin = new Thickness(0, 8, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            // The combo stack only lists parts; it has no fixed children of its own.
            comboStack.SetBinding(BindableLayout.ItemsSourceProperty, "ComboDisplayItems");
            // Each combo part gets its own view from CreateTextItemTemplate (ReorderPage.TextItemTemplate).
            // An empty ComboDisplayItems leaves the stack empty.
            BindableLayout.SetItemTemplate(comboStack, CreateTextItemTemplate());

            var quantityLabel = new UILabel
            {
                VerticalOptions = LayoutOptions.Center,
                Style = GetStaticResource<Style>("Body1ShortBoldNoLineHeight")
            };
            // A fixed localized string rather than a binding, so every row shows the same caption.
            quantityLabel.SetValue(UILabel.TextProperty, PriroTix.AppResources.ReorderPage.Quantity);
            quantityLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("Grey80"));

            // InputTransparent keeps the picker from taking taps itself, so touches fall through
            // to the tap recognizer on pickerStack. PickerStack_Tapped is then the way into the
            // picker.
            var ordersPicker = new CustomRenderers.OrdersPicker
            {
                Margin = new Thickness(8, 0, 0, 0),
                TextColor = GetStaticResource<Color>("Grey80"),
                Style = GetStaticResource<Style>("Body1ShortBoldPicker"),
                InputTransparent = true
            };
            // ItemsSource is bound before SelectedItem. The bound Quantity is then looked up among
            // items that are already in place.
            ordersPicker.SetBinding(Picker.ItemsSourceProperty, "QuantitySpinnerItems");
            // An iOS-specific setting. The picker commits a choice only when the user finishes
            // picking, not while scrolling the wheel. So SelectedIndexChanged and the Quantity
            // binding update once per choice.
            ordersPicker.SetValue(PickerConfig.UpdateModeProperty, PickerUpdateMode.WhenFinished);
            ordersPicker.SetBinding(Picker.SelectedItemProperty, "Quantity");
            ordersPicker.SelectedIndexChanged += OrdersPicker_SelectedIndexChanged;

            var chevronImage = new Image
            {
                Source = "ChevronDown",
                WidthRequest = 18,
                HeightRequest = 18,
                Margin = new Thickness(0, 0, 24, 0)
            };

            var pickerStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            // The recognizer sits on the whole stack, so the caption, the picker text and the
            // chevron all count as one tap target.
            var pickerStackTap = new TapGestureRecognizer();
            pickerStackTap.Tapped += PickerStack_Tapped;
            pickerStack.GestureRecognizers.Add(pickerStackTap);
            pickerStack.Children.Add(quantityLabel);
            pickerStack.Children.Add(ordersPicker);
            pickerStack.Children.Add(chevronImage);

            var createImage = new Image
            {
                Source = "Create",
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 8, 0)
            };

            var customiseLabel = new UILabel
            {
                VerticalOptions = LayoutOptions.Center,
                TextDecorations = TextDecorations.Underline,
                Style = GetStaticResource<Style>("Body1ShortNoLineHeight")
            };
            customiseLabel.SetValue(UILabel.TextProperty, PriroTix.AppResources.ReorderPage.Customise);
            customiseLabel.SetValue(Label.TextColorProperty, GetStaticResource<Color>("PeltebexGreen400"));
            var customiseTap = new TapGestureRecognizer();
            // The row's own binding context has no CustomizeCommand. The binding therefore reads
            // it from the BindingContext of the element named ReorderItemsPage, which reaches the
            // page-level view model.
            customiseTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CustomizeCommand", source: FindByName("ReorderItemsPage")));
            // The path "." passes the row's whole bound item as the command parameter, so the
            // command knows which item to customise.
            customiseTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            customiseLabel.GestureRecognizers.Add(customiseTap);

            var customiseStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(24, 0, 0, 0)
            };
            // Hiding the whole stack removes the icon and the link together when CanCustomise is
            // false.
            customiseStack.SetBinding(VisualElement.IsVisibleProperty, "CanCustomise");
            customiseStack.Children.Add(createImage);
            customiseStack.Children.Add(customiseLabel);

            var actionsStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 12, 0, 0)
            };
            actionsStack.Children.Add(pickerStack);
            actionsStack.Children.Add(customiseStack);

            var itemStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };
            itemStack.Children.Add(titleStack);
            itemStack.Children.Add(detailsStack);
            itemStack.Children.Add(comboStack);
            itemStack.Children.Add(actionsStack);

            // The margin depends on the platform. Android gets 16,6,0,6 and iOS gets 16,8,0,8. Any
            // other platform gets default(Thickness), which is all zeros.
            var selectionCheckBox = new CustomRenderers.CustomCheckBox
            {
                StyleId = "SelectionCheckBox",
                VerticalOptions = LayoutOptions.Start,
                Margin = Device.RuntimePlatform == Device.Android
                    ? new Thickness(16, 6, 0, 6)
                    : Device.RuntimePlatform == Device.iOS
                        ? new Thickness(16, 8, 0, 8)
                        : default(Thickness),
                HeightRequest = 20,
                WidthRequest = 20
            };
            selectionCheckBox.SetValue(CustomRenderers.CustomCheckBox.CheckedImageProperty, (ImageSource)"CheckedRestGreen");
            selectionCheckBox.SetValue(CustomRenderers.CustomCheckBox.UncheckedImageProperty, (ImageSource)"UncheckedRest");
            selectionCheckBox.Clicked += SelectionCheckBox_Clicked;
            // ValueProperty carries CartItemId, so SelectionCheckBox_Clicked can tell which cart
            // item the box belongs to. IsChecked follows IsSelected through the binding on the
            // next line.
            selectionCheckBox.SetBinding(CustomRenderers.CustomCheckBox.ValueProperty, "CartItemId");
            selectionCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");

            var checkBoxStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0
            };
            checkBoxStack.Children.Add(selectionCheckBox);

            // Horizontal row: itemStack fills and expands on the left, and checkBoxStack sits at
            // the end on the right. The padding is 16 on the left, 12 on top, 16 on the right and
            // 16 on the bottom.
            var rowStack = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(16, 12, 16, 16)
            };
            rowStack.Children.Add(itemStack);
            rowStack.Children.Add(checkBoxStack);

            var separator = new BoxView
            {
                Color = Color.FromHex("#0F000000"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill
            };

            // The white background lies behind both the row and the separator. The separator's
            // height of 1 adds one unit below the padded row.
            var rootStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White
            };
            rootStack.Children.Add(rowStack);
            rootStack.Children.Add(separator);
            return rootStack;
        }
    }
}
