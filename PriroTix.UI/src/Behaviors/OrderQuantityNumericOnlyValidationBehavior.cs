/*
 * Rewrites an entry's text as an integer: attaching subscribes to TextChanged, and each non-blank
 * change becomes the parsed integer or is cleared when parsing fails, except when the previous
 * text equals the configured maximum order quantity; detaching unsubscribes.
 */
using static PriroTix.UI.Core.Config;
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    public class OrderQuantityNumericOnlyValidationBehavior : Behavior<Simplicity.UI.XF.Entry>
    {
        protected override void OnAttachedTo(BindableObject bindable)
        {
            var entry = bindable as Simplicity.UI.XF.Entry;
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        /// <summary>
        /// Method to allow only numbers in Text Entry.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                // Parsing normalises the text, so "007" becomes "7", while "12a" fails and clears
                // the entry.
                bool isValidNumber = int.TryParse(e.NewTextValue, out int txt);
                // When the old text is exactly the maximum quantity, the new text is left as
                // typed.
                if (e.OldTextValue != AppSettings.MaximumOrderQuantityForCateringAndSides.ToString())
                {
                    ((Simplicity.UI.XF.Entry)sender).Text = isValidNumber ? txt.ToString() : string.Empty;
                }
            }
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            var entry = bindable as Simplicity.UI.XF.Entry;
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
