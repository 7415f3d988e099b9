using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// True when the bound value has text: null, empty or white-space values give false.
    /// </summary>
    public class EmptyValueToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrWhiteSpace(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
