/*
 * Lets a float-typed property bind to a double source: Convert gives a float and ConvertBack a
 * double, each converted with the binding's culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// Converts a double to a float, and back.
    /// </summary>
    public class DoubleToFloatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives 0, and a string is parsed with the culture's number format.
            return System.Convert.ToSingle(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture);
        }
    }
}
