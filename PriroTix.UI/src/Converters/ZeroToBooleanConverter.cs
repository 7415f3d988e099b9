using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// False for a zero or null number, true for any other, so a zero price or upcharge is hidden.
    /// </summary>
    public class ZeroToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToDecimal(value, culture) != decimal.Zero;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
