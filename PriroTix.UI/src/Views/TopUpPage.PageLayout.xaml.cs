/*
 * Builds the top-up page's visual tree in code: a scrolling stack of headings, a bound card list,
 * an optional card-number field, an amount field, wallet cards and two proceed buttons. Text,
 * visibility, validity and commands are bound by path against the page's binding context. Small
 * helpers create labels, error labels, buttons and event-to-command behaviors. Styles and colours
 * are looked up in the page's resources first, then in the application's, and margins are picked
 * per platform.
 */
using Simplicity.Internationalization;
using Simplicity.UI.XF;
using PriroTix.UI.Behaviors;
using PriroTix.UI.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SimplicityUI = Simplicity.UI.XF;

namespace PriroTix.UI.Views
{
    public partial class TopUpPage : BasePage
    {
        private TopUpPage TopupPage;
        private SimplicityUI.Entry AnotherCardEntry;
        private SimplicityUI.Entry AmountEntry;

        /// <summary>
        /// Every binding here is a path string, so a renamed view-model property is not caught at
        /// compile time.
        /// </summary>
        private void InitializeComponent()
        {
            TopupPage = this;
            StyleId = nameof(TopupPage);
            Title = AppResources.TopUpPage.PageTitle;
            ControlTemplate = FindResource<ControlTemplate>("NavigationBarPurpleBackTemplate");
            BackgroundColor = FindResource<Color>("Grey10");

            var content = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(16, 0)
            };

            content.Children.Add(CreateLabel(AppResources.TopUpPage.CardTopup, "XSHeading2", "Grey80",
                OnPlatformMargin(new Thickness(0, 24, 0, 0), new Thickness(0, 20, 0, 0))));
            content.Children.Add(CreateLabel(AppResources.TopUpPage.CardTopup_Detail, "XSLead", "Grey60",
                OnPlatformMargin(new Thickness(0, 12, 0, 0), new Thickness(0, 8, 0, 0))));
            content.Children.Add(CreateLabel(AppResources.TopUpPage.SelectCard, "XSHeading3", "Grey80",
                OnPlatformMargin(new Thickness(0, 32, 0, 0), new Thickness(0, 28, 0, 0))));
            content.Children.Add(CreateLabel(AppResources.TopUpPage.SelectCard_Detail, "Body2Long", "Grey60",
                OnPlatformMargin(new Thickness(0, 12, 0, 0), new Thickness(0, 5, 0, 0))));

            var nornenorList = new StackLayout
            {
                Margin = OnPlatformMargin(new Thickness(0, 14, 0, 0), new Thickness(0, 17, 0, 0))
            };
            nornenorList.SetBinding(BindableLayout.ItemsSourceProperty, "Nornenors");
            BindableLayout.SetItemTemplate(nornenorList, new DataTemplate(new NornenorTemplate().LoadDataTemplate));
            content.Children.Add(nornenorList);

            var anotherCardSection = new StackLayout();
            anotherCardSection.SetBinding(VisualElement.IsVisibleProperty, "ShowAnotherCardField");

            anotherCardSection.Children.Add(CreateLabel(AppResources.TopUpPage.NornenorNumber, "FormLabel", "Grey90",
                new Thickness(0, 26, 0, 0)));

            AnotherCardEntry = new SimplicityUI.Entry
            {
                StyleId = nameof(AnotherCardEntry),
                Placeholder = "XXXX",
                IsEnabled = true,
                ReturnType = ReturnType.Next,
                Keyboard = Keyboard.Numeric,
                Style = FindResource<Style>("myProfileEntry"),
                Margin = new Thickness(0, 4, 0, 0)
            };
            AnotherCardEntry.SetBinding(SimplicityUI.Entry.TextProperty, "AnotherCardNumber.Value");
            AnotherCardEntry.Completed += AnotherCardEntry_OnCompleted;
            AnotherCardEntry.SetBinding(SimplicityUI.Entry.IsValidProperty, "AnotherCardNumber.IsValid");
            AnotherCardEntry.Behaviors.Add(CreateCommandBehavior("Unfocused", "ValidateAnotherCardCommand"));
            AnotherCardEntry.Behaviors.Add(CreateCommandBehavior("TextChanged", "ValidateAnotherCardCommand"));
            anotherCardSection.Children.Add(AnotherCardEntry);

            anotherCardSection.Children.Add(CreateErrorLabel("AnotherCardNumber.Error", "AnotherCardNumber.NotValid"));

            anotherCardSection.Children.Add(CreateLabel(AppResources.TopUpPage.EnterCorrectCardNumber, "Body2Long", "Grey60",
                new Thickness(0, 12, 0, 0)));

            content.Children.Add(anotherCardSection);

            content.Children.Add(CreateLabel(AppResources.TopUpPage.EnterAmount, "XSHeading3", "Grey80",
                new Thickness(0, 36, 0, 0)));
            content.Children.Add(CreateLabel(AppResources.TopUpPage.Amount, "FormLabel", "Grey90",
                new Thickness(0, 20, 0, 0)));

            AmountEntry = new SimplicityUI.Entry
            {
                StyleId = nameof(AmountEntry),
                IsEnabled = true,
                ReturnType = ReturnType.Done,
                Keyboard = Keyboard.Numeric,
                Style = FindResource<Style>("myProfileEntry"),
                Margin = OnPlatformMargin(new Thickness(0, 4, 0, 0), new Thickness(0, 7, 0, 0))
            };
            AmountEntry.SetBinding(SimplicityUI.Entry.TextProperty, "Amount.Value");
            AmountEntry.SetBinding(SimplicityUI.Entry.PlaceholderProperty, "CurrencyPlaceHolder");
            AmountEntry.SetBinding(SimplicityUI.Entry.IsValidProperty, "Amount.IsValid");
            AmountEntry.Behaviors.Add(CreateCommandBehavior("Unfocused", "ValidateAmountCommand"));
            AmountEntry.Behaviors.Add(CreateCommandBehavior("TextChanged", "ValidateAmountCommand"));
            content.Children.Add(AmountEntry);

            content.Children.Add(CreateErrorLabel("Amount.Error", "Amount.NotValid"));

            var amountDetailLabel = new SimplicityUI.Label
            {
                Style = FindResource<Style>("Body2Long"),
                TextColor = FindResource<Color>("Grey60"),
                LinkColor = FindResource<Color>("PeltebexGreen400"),
                Margin = OnPlatformMargin(new Thickness(0, 24, 0, 0), new Thickness(0, 14, 0, 0))
            };
            amountDetailLabel.SetBinding(SimplicityUI.Label.TextProperty, "TopUpAmountDetailLabel");
            amountDetailLabel.SetBinding(SimplicityUI.Label.LinkTapCommandProperty, "LinkTappedCommand");
            content.Children.Add(amountDetailLabel);

            var paymentLabel = CreateLabel(AppResources.TopUpPage.Payment, "XSHeading3", "Grey80",
                OnPlatformMargin(new Thickness(0, 32, 0, 0), new Thickness(0, 34, 0, 0)));
            paymentLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAuthenticated");
            content.Children.Add(paymentLabel);

            var paymentDetailLabel = CreateLabel(AppResources.TopUpPage.Payment_Detail, "Body2Long", "Grey60",
                OnPlatformMargin(new Thickness(0, 12, 0, 0), new Thickness(0, 3, 0, 0)));
            paymentDetailLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAuthenticated");
            content.Children.Add(paymentDetailLabel);

            var walletList = new SimplicityUI.FlexLayout
            {
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start,
                Wrap = FlexWrap.Wrap,
                JustifyContent = FlexJustify.SpaceAround,
                AlignContent = FlexAlignContent.SpaceAround,
                Margin = OnPlatformMargin(new Thickness(0, 14, 0, 0), new Thickness(0, 16, 0, 0))
            };
            walletList.SetBinding(BindableLayout.ItemsSourceProperty, "Wallet");
            walletList.SetBinding(VisualElement.IsVisibleProperty, "IsAuthenticated");
            BindableLayout.SetItemTemplate(walletList, new DataTemplate(typeof(TopUpWalletCard)));
            content.Children.Add(walletList);

            content.Children.Add(CreateProceedButton("DisableProceedButton", "Grey40", "Grey50", "ArrowForwardGrey", null));
            content.Children.Add(CreateProceedButton("EnableProceedButton", "PeltebexYellow400", "Grey80", "IconRight", "ProceedToPaymentCommand"));

            var bottomSafeArea = new StackLayout();
            bottomSafeArea.SetBinding(VisualElement.HeightRequestProperty, "BottomSafeAreaSize");
            content.Children.Add(bottomSafeArea);

            var scrollView = new SimplicityUI.ScrollView
            {
                Content = content
            };

            BasePageContent.Add(scrollView);
        }

        private SimplicityUI.Label CreateLabel(string text, string styleKey, string colorKey, Thickness margin)
        {
            var label = new SimplicityUI.Label
            {
                Style = FindResource<Style>(styleKey),
                TextColor = FindResource<Color>(colorKey),
                Margin = margin
            };
            // The text is set once rather than bound, so it does not follow later changes to the
            // source string.
            label.SetValue(SimplicityUI.Label.TextProperty, text);
            return label;
        }

        /// <summary>
        /// The error text and its visibility come from two separate paths, so the label shows only
        /// while the visibility path is true.
        /// </summary>
        private SimplicityUI.Label CreateErrorLabel(string errorPath, string visibilityPath)
        {
            var label = new SimplicityUI.Label
            {
                Style = FindResource<Style>("ValidationErrorLabelStyle")
            };
            label.SetBinding(SimplicityUI.Label.TextProperty, errorPath);
            label.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return label;
        }

        /// <summary>
        /// Two frames are added, and which one shows depends only on their two visibility paths.
        /// Only a frame given a command path gets a tap gesture, so the grey one passed null
        /// ignores taps.
        /// </summary>
        private SimplicityUI.Frame CreateProceedButton(string visibilityPath, string backgroundKey, string textColorKey, string icon, string commandPath)
        {
            var frame = new SimplicityUI.Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                BackgroundColor = FindResource<Color>(backgroundKey),
                HeightRequest = 48,
                CornerRadius = 24f,
                Margin = new Thickness(0, 32)
            };
            frame.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);

            var buttonContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            if (commandPath != null)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                buttonContent.GestureRecognizers.Add(tapGesture);
            }

            var label = CreateLabel(AppResources.TopUpPage.ProceedToPayment, "Body2ShortBold", textColorKey,
                OnPlatformMargin(new Thickness(0, 1, 12, 0), new Thickness(0, 0, 12, 4)));
            // The label and icon are input-transparent so taps reach the gesture on the stack
            // behind them.
            label.InputTransparent = true;
            buttonContent.Children.Add(label);

            buttonContent.Children.Add(new Image
            {
                Source = icon,
                InputTransparent = true
            });

            frame.Content = buttonContent;
            return frame;
        }

        /// <summary>
        /// The event name is a fixed value, but the command is bound, so it resolves from the
        /// binding context.
        /// </summary>
        private static EventToCommandBehavior CreateCommandBehavior(string eventName, string commandPath)
        {
            var behavior = new EventToCommandBehavior();
            behavior.SetValue(EventToCommandBehavior.EventNameProperty, eventName);
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
            return behavior;
        }

        /// <summary>
        /// Any platform other than Android or iOS gets a zero margin.
        /// </summary>
        private static Thickness OnPlatformMargin(Thickness android, Thickness iOS)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return iOS;
                default:
                    return default(Thickness);
            }
        }

        /// <summary>
        /// A key missing from both dictionaries throws in the application lookup, and a value of
        /// the wrong type throws in the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }

            return (T)Application.Current.Resources[key];
        }
    }
}
