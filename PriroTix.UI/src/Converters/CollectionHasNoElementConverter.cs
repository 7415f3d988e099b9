using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace PriroTix.UI.Converters
{
    /// <summary>
    /// True when the bound collection is null or holds no element.
    /// </summary>
    public class CollectionHasNoElementConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is IEnumerable collection && collection.GetEnumerator().MoveNext());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
