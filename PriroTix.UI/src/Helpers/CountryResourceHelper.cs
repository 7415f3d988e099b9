/*
 * Looks up country-specific resource strings for the country marked IsDefault in
 * AppSettings.Countries. If there is no default country, the code passed on is null.
 */
using System.Linq;
using Xamarin.Forms;
using static PriroTix.UI.Core.Config;

namespace PriroTix.UI.Helpers
{
   public class CountryResourceHelper
    {
        public static string GetCountryResource(string resource)
        {
            string retVal = string.Empty;
            string countryCode = AppSettings.Countries.FirstOrDefault(x => x.IsDefault)?.CountryCode;

            retVal = PriroTix.AppResources.Helpers.CountryResourceHelper.GetCountryResource(resource, countryCode);

            return retVal;
        }

        /// <summary>
        /// Joins file and item with a dot, so "Menu" and "Title" becomes "Menu.Title".
        /// </summary>
        public static string GetCountryResource(string resourceFilename, string resourceItem)
        {
            return GetCountryResource(resourceFilename + "." + resourceItem);
        }
    }
}
