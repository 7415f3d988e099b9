/*
 * Removes the symbols in SpecialCharacters from a MaterialDateEntry's text whenever it changes.
 * The handler is hooked to TextChanged, which passes TextChangedExtendedEventArgs, on attach and
 * removed on detach. Characters outside the list, letters included, are kept.
 */
using System.Linq;
using Simplicity.UI.XF;
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    public class NumericOnlyMaterialDateEntryValidationBehavior : Behavior<MaterialDateEntry>
    {
        /// <summary>
        /// '/', '-' and '.' are listed, so typed date separators are stripped too: "12/05" becomes
        /// "1205".
        /// </summary>
        private const string SpecialCharacters = "!~`'/\\%*‘;:$£&#^@|?+.,-_()[]{}=<>\\\"";
        protected override void OnAttachedTo(BindableObject bindable)
        {
            ((MaterialDateEntry) bindable).TextChanged += OnTextChanged;
            base.OnAttachedTo(bindable);
        }

        private void OnTextChanged(object sender, TextChangedExtendedEventArgs args)
        {
            // Blank or null text is not touched. For any other text, Text is set to the input
            // minus every listed character, which is the same string when none occur.
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // Any listed symbol is removed, wherever in the text it was typed or pasted.
                var isValid = args.NewTextValue.ToCharArray().All(x => !SpecialCharacters.Contains(x));

                ((MaterialDateEntry) sender).Text = isValid ? args.NewTextValue : new string(args.NewTextValue.Where(x => !SpecialCharacters.Contains(x)).ToArray());
            }
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            ((MaterialDateEntry) bindable).TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
