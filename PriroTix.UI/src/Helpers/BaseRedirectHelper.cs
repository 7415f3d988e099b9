/*
 * Parses a URL query string into a dictionary and keeps only the parameter names that appear in an
 * allowed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PriroTix.UI.Helpers
{
    public class BaseRedirectHelper
    {
        internal static Dictionary<string, string> GetParameterValues(string queryString, List<string> queryCollection)
        {
            Dictionary<string, string> queryDictionary = new Dictionary<string, string>();

            // Every "?" is removed, not just a leading one. A string without "&" is treated as a
            // single parameter.
            queryString = queryString.Replace("?", "");
            if (queryString.Contains("&"))
            {
                string[] parameters = queryString.Split('&');
                foreach (string parameter in parameters)
                {
                    GetKeyValuePair(queryDictionary, parameter, queryCollection);
                }
            }
            else
            {
                GetKeyValuePair(queryDictionary, queryString, queryCollection);
            }

            return queryDictionary;
        }

        /// <summary>
        /// Names are matched case-insensitively but stored in their original case. For example,
        /// "?Id=5&amp;x=1" with the list ["id"] gives {Id: "5"}. Parameters without "=" are
        /// skipped.
        /// </summary>
        internal static void GetKeyValuePair(Dictionary<string, string> queryDictionary, string parameter, List<string> queryCollection)
        {
            if (parameter.Contains("="))
            {
                // Only the first two pieces after splitting are used, so "a=b=c" stores "b" for
                // "a". A repeated allowed name makes Dictionary.Add throw.
                string[] pair = parameter.Split('=');
                bool isValid = queryCollection.Any(x => x.ToLower() == pair[0].ToLower());
                if (isValid)
                {
                    queryDictionary.Add(pair[0], pair[1]);
                }
            }
        }
    }
}
