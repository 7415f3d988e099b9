using System;
using System.Globalization;
using PriroTix.UI.Extensions;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// Shows a number as an amount of money, with the currency symbol and format of the resources.
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToDecimal(value, culture).FormatCurrency();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
