/*
 * Turns an incoming app link into a DeepLinkPage that names the page to open and up to two string
 * arguments. RedirectToPage tests the link's LocalPath against a fixed chain of path prefixes, and
 * the first match wins. Arguments come either from the query string, through the inherited
 * GetParameterValues, or from the path, through a regex via GetValuesFromUri. Pages that need
 * loaded application settings fall back to the landing page until ApplicationModel reports them
 * loaded. A null result means the link was not recognised, lacked its required argument, or raised
 * an exception, which is reported to AppCenterHelper rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriroTix.UI.Core;
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Holds only static members; GetParameterValues, called unqualified below, comes from
    /// BaseRedirectHelper.
    /// </summary>
    public class DeepLinkHelper : BaseRedirectHelper
    {
        /// <summary>
        /// Callers must treat a null return as "no redirect". The order of the else-if chain
        /// matters because StartsWith matches prefixes: if one AppLinkPath constant were a prefix
        /// of another, the earlier branch would take the link.
        /// </summary>
        public static DeepLinkPage RedirectToPage(Uri uri)
        {
            DeepLinkPage retVal = null;

            try
            {
                // The reset page needs the REQUEST_RSN query value and returns nothing without it.
                // Analytics and clearing the saved app state run only once a code is found, so a
                // link without the code leaves state as it was.
                if (uri.LocalPath.StartsWith(AppLinkPath.RESET_PASSWORD))
                {
                    Dictionary<string, string> parameters = GetParameterValues(uri.Query, new List<string> { QueryKey.REQUEST_RSN });
                    parameters.TryGetValue(QueryKey.REQUEST_RSN, out string code);

                    if (!string.IsNullOrEmpty(code))
                    {
                        AnalyticsServiceHelper.TrackNavigation(PageType.ResetPassword);
                        // ClearStateAsync is started but not awaited, so the page is built while
                        // clearing may still be running.
                        ApplicationStateHelper.ClearStateAsync();

                        retVal = new DeepLinkPage
                        {
                            Page = PageType.ResetPassword,
                            Parameter1 = code
                        };
                    }
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.UNSUBSCRIBE))
                {
                    // Unsubscribe arguments come from the path, not the query. The regex capture
                    // groups, in order, are the preference type and then the form submission id.
                    List<string> parameters = GetValuesFromUri(uri.LocalPath, AppLinkParameterFilter.UnSubscribe);

                    if (parameters != null && parameters.Any())
                    {
                        string communicationPreferenceType = parameters[0];
                        string formSubmissionIdentifier = parameters[1];

                        // Both values must be non-empty; a capture group that matched nothing
                        // yields an empty string and fails this test.
                        if (!string.IsNullOrEmpty(communicationPreferenceType) && !string.IsNullOrEmpty(formSubmissionIdentifier))
                        {
                            AnalyticsServiceHelper.TrackNavigation(PageType.UnSubscribe);
                            ApplicationStateHelper.ClearStateAsync();

                            retVal = new DeepLinkPage
                            {
                                Page = PageType.UnSubscribe,
                                Parameter1 = communicationPreferenceType,
                                Parameter2 = formSubmissionIdentifier
                            };
                        }
                    }
                }
                else if(uri.LocalPath.StartsWith(AppLinkPath.ORDER_CONFIRMATION))
                {
                    // Unlike the reset and unsubscribe branches, order links track navigation but
                    // do not clear application state.
                    Dictionary<string, string> parameters = GetParameterValues(uri.Query, new List<string> { QueryKey.ORDER_RSN });
                    parameters.TryGetValue(QueryKey.ORDER_RSN, out string referenceServerNumber);

                    if(!string.IsNullOrEmpty(referenceServerNumber))
                    {
                        AnalyticsServiceHelper.TrackNavigation(PageType.OrderConfirmation);

                        retVal = new DeepLinkPage
                        {
                            Page = PageType.OrderConfirmation,
                            Parameter1 = referenceServerNumber
                        };
                    }
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.ORDER_DELIVERY_TRACKING))
                {
                    Dictionary<string, string> parameters = GetParameterValues(uri.Query, new List<string> { QueryKey.ORDER_RSN });
                    // Delivery tracking reads the same ORDER_RSN key as order confirmation; only
                    // the target page differs.
                    parameters.TryGetValue(QueryKey.ORDER_RSN, out string deliveryTracking);

                    if (!string.IsNullOrEmpty(deliveryTracking))
                    {
                        AnalyticsServiceHelper.TrackNavigation(PageType.DeliveryTracking);

                        retVal = new DeepLinkPage
                        {
                            Page = PageType.DeliveryTracking,
                            Parameter1 = deliveryTracking
                        };
                    }
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.SAS_ADDTOKEN))
                {
                    // The game link needs settings. Before they load, the user is sent to the
                    // landing page and the mission id is dropped.
                    if (!ApplicationModel.Instance.ApplicationSettingsIsLoaded)
                    {
                        retVal = GoToLandingPage();
                    }
                    else
                    {
                        // Get Mission Id
                        string missionid = uri.LocalPath;
                        // The mission id is everything after "/sas/gt/" in the path. Example:
                        // "/sas/gt/abc123" gives startIndex 0 + 8 = 8 and missionId "abc123",
                        // while "/sas/gt/" alone gives an empty id and no page.
                        int startIndex = uri.LocalPath.IndexOf("/sas/gt/") + "/sas/gt/".Length;
                        string missionId = uri.LocalPath.Substring(startIndex, missionid.Length - startIndex);

                        if (!string.IsNullOrEmpty(missionId))
                        {
                            AnalyticsServiceHelper.TrackNavigation(PageType.Game);

                            retVal = new DeepLinkPage
                            {
                                Page = PageType.Game,
                                Parameter1 = missionId
                            };
                        }
                    }
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.HOME))
                {
                    // These four branches take no arguments. Each yields its page only when
                    // settings are loaded, and the landing page otherwise.
                    retVal = ApplicationModel.Instance.ApplicationSettingsIsLoaded 
                        ? new DeepLinkPage { Page = PageType.Home }
                        : GoToLandingPage();
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.ORDER_LANDING))
                {
                    retVal = ApplicationModel.Instance.ApplicationSettingsIsLoaded
                        ? new DeepLinkPage { Page = PageType.OrderLanding }
                        : GoToLandingPage();
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.SELECT_RESTAURANT))
                {
                    retVal = ApplicationModel.Instance.ApplicationSettingsIsLoaded
                        ? new DeepLinkPage { Page = PageType.Restaurant }
                        : GoToLandingPage();
                }
                else if (uri.LocalPath.StartsWith(AppLinkPath.MORE))
                {
                    retVal = ApplicationModel.Instance.ApplicationSettingsIsLoaded
                        ? new DeepLinkPage { Page = PageType.MenuMore }
                        : GoToLandingPage();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from parsing arguments, is logged against the
                // splash screen. The method then returns whatever retVal held, which is null
                // because every branch assigns it last.
                AppCenterHelper.TrackException(ex, PageType.SplashScreen);
            }

            return retVal;
        }

        /// <summary>
        /// Fallback page used while application settings are not yet loaded.
        /// </summary>
        private static DeepLinkPage GoToLandingPage() =>
            new DeepLinkPage { Page = PageType.Landing };

        /// <summary>
        /// Returns capture groups 1..n as strings in group order, or an empty list when the pattern
        /// does not match; the result is never null.
        /// </summary>
        private static List<string> GetValuesFromUri(string uri, Regex regexFilter)
        {
            List<string> parameters = new List<string>();

            Match match = regexFilter.Match(uri);
            if (match.Success)
            {
                // Group 0 is the full matched string, leave it out
                for (int i = 1; i < match.Groups.Count; i++)
                {
                    // A group that took no part in the match contributes an empty string, so later
                    // groups keep their positions.
                    parameters.Add(match.Groups[i].Value);
                }
            }

            return parameters;
        }
    }
}
