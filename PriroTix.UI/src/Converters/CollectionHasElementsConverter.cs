using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// True when the bound collection holds at least one element; a null collection counts as empty.
    /// </summary>
    public class CollectionHasElementsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable collection && collection.GetEnumerator().MoveNext();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
