using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PriroTix.UI.Game.Extentions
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
        /// Gets the game resource.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns></returns>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var result = string.Empty;

            // XAML markup extension. It returns an empty string when no IGameFactory is
            // registered, otherwise the factory's string for Text.
            var service = DependencyService.Get<IGameFactory>();
            if (service != null)
            {
                result = service.GetGameResourceString(Text);
            }

            return result;
        }
        #endregion
    }
}
