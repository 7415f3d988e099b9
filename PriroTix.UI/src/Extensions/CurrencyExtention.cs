/*
 * Formats a decimal as currency text by filling a resource template with the currency symbol and
 * the formatted amount.
 */
using PriroTix.AppResources;

namespace PriroTix.UI.Extensions
{
    public static class CurrencyExtention
    {
        public static string FormatCurrency(this decimal value)
        {
            // The symbol goes in as argument 0 and the number string as argument 1, so the
            // resource template decides their order and layout.
            return string.Format(Format.GiftValue_Currency, Format.Currency_Symbol, value.ToString(Format.FormatString_Gift_Currency));
        }
    }
}
