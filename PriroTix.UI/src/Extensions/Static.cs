using System;
using PriroTix.UI.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PriroTix.UI.Extensions
{
    /// <summary>
    /// Class Static.
    /// </summary>
    [ContentProperty("Text")]
    public class Static : IMarkupExtension
    {
        /// <summary>
        /// Gets or sets the resource id.
        /// </summary>
        /// <value>
        /// The resource id.
        /// </value>
        public string Text { get; set; }

        #region IMarkupExtension
        /// <summary>
        /// Gets the country resource.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns></returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var result = string.Empty;

            // XAML markup extension that resolves Text through CountryResourceHelper. The initial
            // empty string is always overwritten.
            result = CountryResourceHelper.GetCountryResource(Text);

            return result;
        }
        #endregion
    }
}
