/*
 * Builds the gift-card page, whose card-design list is rebuilt from the view model's eGiftCards
 * collection each time that collection reports a change. Each card becomes a small stack holding
 * an image and a checkbox. The design group and the amount group behave like radio groups: every
 * checkbox in the layout is unchecked before the chosen one is checked. Choices are written into
 * the view model's CardTemplate and GiftDollarValue. A preset amount and the free-text amount
 * field share m_AmountClicked, so that clearing the field for a preset does not undo that preset.
 */
using Microsoft.AppCenter.Crashes;
using PriroTix.UI.CustomRenderers;
using PriroTix.UI.Extensions;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.ViewModels;
using System;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class eGiftPage : BasePage
    {
        eGiftViewModel m_ViewModel;
        /// <summary>
        /// True only between a preset click that clears non-empty text and the next
        /// Amount_TextChanged, which always resets it.
        /// </summary>
        bool m_AmountClicked;

        public eGiftPage()
        {
            InitializeComponent();

            BindingContext = m_ViewModel = new eGiftViewModel();
            // Nothing in this class calls LoadCardDesigns directly, so the designs appear only
            // once the collection raises a change.
            m_ViewModel.eGiftCards.CollectionChanged += EGiftCards_CollectionChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BarHelper.SetTopBarColors(PeltebexColor.WaterBlue, Color.White, false);

            BackgroundColor = Color.White;
        }

        void EGiftCards_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LoadCardDesigns();
        }

        void LoadCardDesigns()
        {
            // Clearing first makes each rebuild replace the list rather than add to it, and every
            // checked state is dropped with the old views.
            CardDesignLayout.Children.Clear();

            // A null collection gives null > 0, which is false, so it shows the no-cards label
            // just like an empty one.
            if (m_ViewModel.eGiftCards?.Count > 0)
            {
                foreach (Card card in m_ViewModel.eGiftCards)
                {
                    // The checkbox must be a direct child of this stack, because UnCheckGroup and
                    // GetCheckBoxFromSiblingTap only search one level down.
                    StackLayout stackLayout = CreateStackLayout();

                    Image image = CreateImage(card.CardImageSource);
                    stackLayout.Children.Add(image);

                    CustomCheckBox checkBox = CreateCheckBox(card.CardTemplate);
                    stackLayout.Children.Add(checkBox);

                    CardDesignLayout.Children.Add(stackLayout);
                }
            }
            else
            {
                Label label = new Simplicity.UI.XF.Label()
                {
                    Text = AppResources.eGiftPage.NoCards,
                    TextColor = Color.Red
                };

                CardDesignLayout.Children.Add(label);
            }
        }

        void CardDesignCheckBox_Clicked(object sender, EventArgs e)
        {
            // Unchecking the whole group and then checking only the sender leaves exactly one
            // design checked.
            UnCheckGroup(CardDesignLayout);

            CustomCheckBox checkBox = (CustomCheckBox)sender;
            checkBox.IsChecked = true;

            m_ViewModel.CardTemplate.Value = checkBox.Value;
        }

        void CardDesignImage_Tapped(object sender, EventArgs e)
        {
            UnCheckGroup(CardDesignLayout);

            Image image = (Image)sender;
            CustomCheckBox checkBox = GetCheckBoxFromSiblingTap(image.Parent);

            checkBox.IsChecked = true;

            m_ViewModel.CardTemplate.Value = checkBox.Value;
        }

        void UnCheckGroup(Layout layout)
        {
            // Only direct StackLayout children and their direct CustomCheckBox children are
            // reached, so more deeply nested checkboxes keep their state.
            foreach (View view in layout.Children)
            {
                if (view.IsA<StackLayout>())
                {
                    StackLayout itemInLayout = (StackLayout)view;

                    foreach (View viewInStack in itemInLayout.Children)
                    {
                        if (viewInStack.IsA<CustomCheckBox>())
                        {
                            CustomCheckBox checkInStack = (CustomCheckBox)viewInStack;

                            checkInStack.IsChecked = false;
                        }
                    }
                }
            }
        }

        void Amount_Clicked(object sender, EventArgs e)
        {
            UnCheckGroup(AmountLayout);

            // Set before the text is cleared so Amount_TextChanged, raised by clearing the field,
            // leaves the preset box checked and does not overwrite GiftDollarValue. An empty
            // field raises no change when cleared, so the flag stays false then.
            m_AmountClicked = !string.IsNullOrEmpty(AmountField.Text);
            AmountField.Text = string.Empty;

            CustomCheckBox checkBox = (CustomCheckBox)sender;
            checkBox.IsChecked = true;

            // TryParse uses the current culture: "25" sets 25, while a value that fails to parse
            // leaves GiftDollarValue unchanged even though the box shows as checked.
            if (decimal.TryParse(checkBox.Value, out decimal amount))
            {
                m_ViewModel.GiftDollarValue.Value = amount;
            }
        }

        void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // OldTextValue can be null, so it is treated as empty, and a change from null to ""
            // counts as no change.
            var oldText = e.OldTextValue ?? string.Empty;

            if (oldText != e.NewTextValue)
            {
                // Typed input unchecks the presets and replaces the amount, but text such as "12a"
                // keeps the previous GiftDollarValue.
                if (m_AmountClicked == false)
                {
                    UnCheckGroup(AmountLayout);

                    if (decimal.TryParse(AmountField.Text, out decimal amount))
                    {
                        m_ViewModel.GiftDollarValue.Value = amount;
                    }
                }
            }

            // The flag is reset on every event, so it suppresses at most one TextChanged.
            m_AmountClicked = false;
        }

        void AmountLabel_Tapped(object sender, EventArgs e)
        {
            // Unlike Amount_Clicked, tapping the label leaves the text already typed in
            // AmountField in place.
            UnCheckGroup(AmountLayout);

            Label label = (Label)sender;
            CustomCheckBox checkBox = GetCheckBoxFromSiblingTap(label.Parent);

            checkBox.IsChecked = true;

            if (decimal.TryParse(checkBox.Value, out decimal amount))
            {
                m_ViewModel.GiftDollarValue.Value = amount;
            }
        }

        void SomeoneElse_Clicked(object sender, EventArgs e)
        {
            // The extra fields are visible exactly when the SomeoneElse checkbox is checked at the
            // time of the click.
            FieldsForSomeoneElse.IsVisible = SomeoneElse.IsChecked;
        }

        Image CreateImage(ImageSource source)
        {
            Image image = new Image()
            {
                WidthRequest = 130,
                HeightRequest = 130,
                Source = source,
                Aspect = Aspect.AspectFit,
                Margin = 0
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            // A tap on the image selects the design the same way the checkbox does, by way of its
            // sibling checkbox.
            tapGestureRecognizer.Tapped += CardDesignImage_Tapped;
            image.GestureRecognizers.Add(tapGestureRecognizer);

            return image;
        }

        StackLayout CreateStackLayout()
        {
            return new StackLayout()
            {
                Padding = new Thickness(5, 10),
                Spacing = 0
            };
        }

        CustomCheckBox CreateCheckBox(string Value)
        {
            CustomCheckBox checkBox = new CustomCheckBox
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                IsChecked = false,
                Margin = 0
            };

            checkBox.SetValue(CustomCheckBox.CheckedImageProperty, "checkbox_checked");
            checkBox.SetValue(CustomCheckBox.UncheckedImageProperty, "checkbox_unchecked");
            // Value carries the card's template, which the click and tap handlers copy into
            // CardTemplate.
            checkBox.SetValue(CustomCheckBox.ValueProperty, Value);

            checkBox.Clicked += CardDesignCheckBox_Clicked;

            return checkBox;
        }

        CustomCheckBox GetCheckBoxFromSiblingTap(Element parent)
        {
            CustomCheckBox selectedCheckBox = null;

            // The cast throws if the parent is not a View.
            View view = (View)parent;

            if (view.IsA<StackLayout>())
            {
                StackLayout stack = (StackLayout)view;

                // The loop does not stop at the first match, so the last checkbox in the stack
                // wins, and a stack without one returns null.
                foreach (View itemView in stack.Children)
                {
                    if (itemView.IsA<CustomCheckBox>())
                    {
                        selectedCheckBox = (CustomCheckBox)itemView;
                    }
                }
            }

            return selectedCheckBox;
        }
    }
}
