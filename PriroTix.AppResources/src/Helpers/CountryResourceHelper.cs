using System.Resources;

namespace PriroTix.AppResources.Helpers
{
    /// <summary>
    /// Reads a string of one of this assembly's resource classes by the class name and key,
    /// preferring the entry made for a country.
    /// </summary>
    public static class CountryResourceHelper
    {
        /// <summary>
        /// The resource is named "Class.Key", optionally behind an XAML prefix
        /// ("resx:Disclaimers.Disclaimer_4"). The entry "Key_{countryCode}" wins over "Key"; with
        /// no country code only "Key" is read. A key found in neither gives null.
        /// </summary>
        public static string GetCountryResource(string resource, string countryCode)
        {
            string name = resource.Substring(resource.IndexOf(':') + 1);
            int separator = name.LastIndexOf('.');
            string key = name.Substring(separator + 1);

            ResourceManager resourceManager = new ResourceManager("PriroTix.AppResources." + name.Substring(0, separator), typeof(CountryResourceHelper).Assembly);

            string retVal = string.IsNullOrEmpty(countryCode) ? null : resourceManager.GetString(key + "_" + countryCode);

            return retVal ?? resourceManager.GetString(key);
        }
    }
}
