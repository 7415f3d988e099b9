/*
 * Builds the eGift purchase page in code as one scrolling column: headings, a card-design area,
 * amount options with a free-entry field, the buyer's details, optional recipient fields, terms
 * and consent checkboxes, a promo code row and a pay button. Each input binds by path to the
 * BindingContext, and most are followed by an error label bound to the matching ".Error" path.
 * Small factory methods build the repeated checkboxes, entries and error labels. FindResource
 * looks in the page's own resources before the application's.
 */
using System;
using System.Collections.Generic;
using PriroTix.UI.Behaviors;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Validations;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using resx = PriroTix.AppResources;
using SimplicityUI = Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    public partial class eGiftPage : BasePage
    {
        /// <summary>
        /// Yields null when BindingContext is absent or of another type, because of the "as" cast.
        /// </summary>
        eGiftViewModel VM => BindingContext as eGiftViewModel;

        // The elements InitializeComponent builds and the code-behind uses by name.
        private FlexLayout CardDesignLayout;
        private FlexLayout AmountLayout;
        private RoundedEntry AmountField;
        private CustomCheckBox SomeoneElse;
        private StackLayout FieldsForSomeoneElse;

        /// <summary>
        /// The page dictionary is given only the implicit label style, so "PeltebexGreen",
        /// "Heading" and the other named keys used below are found through FindResource's fallback
        /// to the application resources.
        /// </summary>
        private void InitializeComponent()
        {
            var labelStyle = new Style(typeof(SimplicityUI.Label));
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource("PeltebexGreen") });
            var resources = new ResourceDictionary();
            resources.Add(labelStyle);
            Title = resx.eGiftPage.PageTitle;
            Resources = resources;

            var content = new StackLayout { Padding = new Thickness(15) };

            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.GiftSomething, Style = (Style)FindResource("Heading") });
            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.PerfectGift });
            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.SelectDesign, Style = (Style)FindResource("Heading") });

            CardDesignLayout = new FlexLayout { JustifyContent = FlexJustify.SpaceAround, Wrap = FlexWrap.Wrap };
            content.Children.Add(CardDesignLayout);
            content.Children.Add(CreateErrorLabel("CardTemplate.Error"));

            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.DesignNote });
            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.AddValue, Style = (Style)FindResource("Heading") });

            AmountLayout = new FlexLayout { JustifyContent = FlexJustify.SpaceEvenly };
            AmountLayout.Children.Add(CreateAmountOption("10", LayoutOptions.Center, AmountLabel_Tapped));
            AmountLayout.Children.Add(CreateAmountOption("20", LayoutOptions.Center, null));
            AmountLayout.Children.Add(CreateAmountOption("50", LayoutOptions.CenterAndExpand, null));
            content.Children.Add(AmountLayout);

            AmountField = new RoundedEntry();
            AmountField.SetBinding(Entry.PlaceholderProperty, "AmountPlaceHolder");
            AmountField.TextChanged += Amount_TextChanged;
            AmountField.Keyboard = Keyboard.Numeric;
            content.Children.Add(AmountField);
            content.Children.Add(CreateErrorLabel("GiftDollarValue.Error"));

            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.eGiftLimit });
            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.YourDetails, Style = (Style)FindResource("Heading") });

            content.Children.Add(CreateValidatedEntry("OriginatingFirstName.Value", "ValidateOriginatingFirstNameCommand", null));
            content.Children.Add(CreateErrorLabel("OriginatingFirstName.Error"));
            content.Children.Add(CreateValidatedEntry("OriginatingLastName.Value", "ValidateOriginatingLastNameCommand", null));
            content.Children.Add(CreateErrorLabel("OriginatingLastName.Error"));
            content.Children.Add(CreateValidatedEntry("OriginatingEmail.Value", "ValidateOriginatingEmailCommand", null));
            content.Children.Add(CreateErrorLabel("OriginatingEmail.Error"));

            var someoneElseLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0) };
            SomeoneElse = CreateCheckBox("checkbox_checked_0", LayoutOptions.Center, LayoutOptions.Start);
            SomeoneElse.SetBinding(CheckBox.IsCheckedProperty, "ForSomeoneElse");
            SomeoneElse.Clicked += SomeoneElse_Clicked;
            SomeoneElse.Margin = new Thickness(0);
            someoneElseLayout.Children.Add(SomeoneElse);
            someoneElseLayout.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.VoucherForSomeoneElse, VerticalOptions = LayoutOptions.Center });
            content.Children.Add(someoneElseLayout);

            FieldsForSomeoneElse = new StackLayout { IsVisible = false };
            FieldsForSomeoneElse.Children.Add(CreateValidatedEntry("RecipientFirstName.Value", "ValidateRecipientFirstNameCommand", resx.eGiftPage.RecipientFirstName_Placeholder));
            FieldsForSomeoneElse.Children.Add(CreateErrorLabel("RecipientFirstName.Error"));
            FieldsForSomeoneElse.Children.Add(CreateValidatedEntry("RecipientLastName.Value", "ValidateRecipientLastNameCommand", resx.eGiftPage.RecipientLastName_Placeholder));
            FieldsForSomeoneElse.Children.Add(CreateErrorLabel("RecipientLastName.Error"));
            FieldsForSomeoneElse.Children.Add(CreateValidatedEntry("RecipientEmail.Value", "ValidateRecipientEmailCommand", resx.eGiftPage.RecipientEmail_Placeholder));
            FieldsForSomeoneElse.Children.Add(CreateErrorLabel("RecipientEmail.Error"));
            var messageEditor = new RoundedEditor
            {
                Placeholder = resx.eGiftPage.RecipientMessage_Placeholder,
                HeightRequest = 100
            };
            messageEditor.SetBinding(Editor.TextProperty, "Message.Value");
            FieldsForSomeoneElse.Children.Add(messageEditor);
            content.Children.Add(FieldsForSomeoneElse);

            var termsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var termsCheckBox = CreateCheckBox("checkbox_checked", LayoutOptions.Center, LayoutOptions.Start);
            termsCheckBox.SetBinding(CheckBox.IsCheckedProperty, "TermsAndConditionsAgreed.Value");
            termsLayout.Children.Add(termsCheckBox);
            var termsLabel = new SimplicityUI.Label { Text = resx.eGiftPage.eGiftTermsAndConditions };
            termsLabel.LinkFont = (string)FindResource("PeltebexFootLong");
            termsLabel.SetBinding(SimplicityUI.Label.LinkTapCommandProperty, "TermsAndConditionsTappedCommand");
            termsLayout.Children.Add(termsLabel);
            content.Children.Add(termsLayout);
            content.Children.Add(CreateErrorLabel("TermsAndConditionsAgreed.Error"));

            var consentLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var consentCheckBox = CreateCheckBox("checkbox_checked", LayoutOptions.Center, LayoutOptions.Start);
            consentCheckBox.SetBinding(CheckBox.IsCheckedProperty, "RecipientConsentConfirmed.Value");
            consentLayout.Children.Add(consentCheckBox);
            consentLayout.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.ElectronicVoucherConsent });
            content.Children.Add(consentLayout);
            content.Children.Add(CreateErrorLabel("RecipientConsentConfirmed.Error"));

            content.Children.Add(new SimplicityUI.Label { Text = resx.eGiftPage.DiscountCode, Style = (Style)FindResource("Heading") });

            var promoLayout = new StackLayout();
            var promoRow = new FlexLayout { JustifyContent = FlexJustify.SpaceBetween };
            var promoEntry = new RoundedEntry();
            promoEntry.SetBinding(Entry.TextProperty, "PromoCode.Value");
            FlexLayout.SetAlignSelf(promoEntry, FlexAlignSelf.Start);
            FlexLayout.SetBasis(promoEntry, new FlexBasis(0.6f, true));
            promoRow.Children.Add(promoEntry);
            var applyButton = new SimplicityUI.Button
            {
                Text = resx.eGiftPage.Apply_ButtonText,
                HeightRequest = PlatformValue(40d, 35d),
                Padding = new Thickness(40, 0),
                CornerRadius = PlatformValue(20, 18)
            };
            FlexLayout.SetAlignSelf(applyButton, FlexAlignSelf.End);
            applyButton.SetBinding(Button.CommandProperty, "ApplyPromoCodeCommand");
            promoRow.Children.Add(applyButton);
            promoLayout.Children.Add(promoRow);
            var appliedDiscountLabel = new SimplicityUI.Label();
            appliedDiscountLabel.SetBinding(SimplicityUI.Label.TextProperty, "AppliedDiscount");
            appliedDiscountLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowAppliedDiscount");
            promoLayout.Children.Add(appliedDiscountLabel);
            promoLayout.Children.Add(CreateErrorLabel("PromoCode.Error"));
            content.Children.Add(promoLayout);

            var payButton = new SimplicityUI.Button
            {
                Text = resx.eGiftPage.Pay_ButtonText,
                Margin = new Thickness(0, 15, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            payButton.SetBinding(Button.CommandProperty, "ConfirmCommand");
            content.Children.Add(payButton);

            var scrollView = new SimplicityUI.ScrollView { Content = content };
            BasePageContent.Add(scrollView);
        }

        /// <summary>
        /// Needed because Resources may be null or lack the key; the fallback indexes the
        /// application dictionary without checking first.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// For example, PlatformValue(40d, 35d) gives 40 on Android, 35 on iOS and 0, the default,
        /// on any other platform.
        /// </summary>
        static T PlatformValue<T>(T android, T ios)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return ios;
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Only the checked image varies between callers; every checkbox shares the
        /// "checkbox_unchecked" image.
        /// </summary>
        CustomCheckBox CreateCheckBox(string checkedImage, LayoutOptions verticalOptions, LayoutOptions horizontalOptions)
        {
            var checkBox = new CustomCheckBox
            {
                VerticalOptions = verticalOptions,
                HorizontalOptions = horizontalOptions
            };
            checkBox.SetValue(CustomCheckBox.CheckedImageProperty, ImageSource.FromFile(checkedImage));
            checkBox.SetValue(CustomCheckBox.UncheckedImageProperty, ImageSource.FromFile("checkbox_unchecked"));
            return checkBox;
        }

        /// <summary>
        /// The same string becomes the checkbox's ValueProperty and the label text, so "20" shows
        /// as "$20". Every option's checkbox raises Amount_Clicked; the label is tappable only when
        /// a handler is passed.
        /// </summary>
        StackLayout CreateAmountOption(string value, LayoutOptions checkBoxVerticalOptions, EventHandler labelTapped)
        {
            var option = new StackLayout { Orientation = StackOrientation.Horizontal };

            var checkBox = CreateCheckBox("checkbox_checked", checkBoxVerticalOptions, LayoutOptions.FillAndExpand);
            checkBox.IsChecked = false;
            checkBox.Clicked += Amount_Clicked;
            checkBox.SetValue(CustomCheckBox.ValueProperty, value);
            option.Children.Add(checkBox);

            var label = new SimplicityUI.Label
            {
                Text = "$" + value,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                FontFamily = (string)FindResource("PeltebexFootLong"),
                TextColor = (Color)FindResource("SpinachGreen")
            };
            if (labelTapped != null)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += labelTapped;
                label.GestureRecognizers.Add(tap);
            }
            option.Children.Add(label);

            return option;
        }

        /// <summary>
        /// On Unfocused the bound validate command runs with ValidationType.Basic as its parameter;
        /// a null placeholder shows none.
        /// </summary>
        RoundedEntry CreateValidatedEntry(string valuePath, string validateCommandPath, string placeholder)
        {
            var entry = new RoundedEntry { Placeholder = placeholder };
            entry.SetBinding(Entry.TextProperty, valuePath);

            var behavior = new EventToCommandBehavior();
            behavior.SetValue(EventToCommandBehavior.EventNameProperty, "Unfocused");
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, validateCommandPath);
            behavior.SetValue(EventToCommandBehavior.CommandParameterProperty, ValidationType.Basic);
            entry.Behaviors.Add(behavior);

            return entry;
        }

        /// <summary>
        /// The text binds to the given path, for example "PromoCode.Error".
        /// </summary>
        SimplicityUI.Label CreateErrorLabel(string errorPath)
        {
            var label = new SimplicityUI.Label
            {
                Style = (Style)FindResource("ValidationErrorLabelStyle"),
                StyleClass = new List<string> { "ValidationTrigger" }
            };
            label.SetBinding(SimplicityUI.Label.TextProperty, errorPath);
            return label;
        }
    }
}
