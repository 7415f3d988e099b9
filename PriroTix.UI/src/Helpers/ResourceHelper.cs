/*
 * Finds a value by key in the running application's resources, searching
 * Application.Current.Resources first, then its merged dictionaries, then one further level of
 * nested merged dictionaries. The first non-null match wins. GetResource throws when no level
 * holds a non-null value for the key.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public static class ResourceHelper
    {
        public static object GetResource(string resourceKey)
        {
            object result = null;
            var found = GetResourceFromResources(resourceKey);
            if (found != null)
            {
                result = found;
            }
            else
            {
                found = GetResourceFromMergedDictionaries(resourceKey);
                if (found != null)
                {
                    result = found;
                }
                else
                {
                    // The exception message includes the key so a missing resource can be
                    // identified.
                    throw new Exception("Resource key not found in Resources or MergedDictionaries : '" + resourceKey + "'");
                }
            }

            return result;
        }

        private static object GetResourceFromResources(string styleKey)
        {
            object retVal = null;
            // FirstOrDefault on a missing key gives a default KeyValuePair whose Value is null, so
            // an absent key and a null-valued entry both count as not found.
            retVal = Application.Current.Resources.FirstOrDefault(x => x.Key == styleKey).Value;

            return retVal;
        }

        /// <summary>
        /// Merged dictionaries are searched in order. Within each one, its own entries come before
        /// its nested merged dictionaries. Dictionaries nested deeper than that are never searched.
        /// </summary>
        private static object GetResourceFromMergedDictionaries(string styleKey)
        {
            object retVal = null;
            foreach (var resourceDictionary in Application.Current.Resources.MergedDictionaries)
            {
                retVal = resourceDictionary.FirstOrDefault(x => x.Key == styleKey).Value;

                if (retVal == null)
                {
                    if (resourceDictionary.MergedDictionaries.Count > 0)
                    {
                        foreach (var rd in resourceDictionary.MergedDictionaries)
                        {
                            retVal = rd.FirstOrDefault(x => x.Key == styleKey).Value;
                            if (retVal != null)
                            {
                                break;
                            }
                        }
                    }
                }

                if (retVal != null)
                {
                    // Stops at the first merged dictionary that produced a match, so a later
                    // dictionary with the same key is never consulted.
                    break;
                }
            }

            return retVal;
        }
    }
}
