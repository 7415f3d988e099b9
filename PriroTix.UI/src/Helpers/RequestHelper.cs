/*
 * Checks a service response for authorization failures and, on one, sends the user to the
 * unauthorized-logout page. VerifyServiceResponse returns false only for HTTP 401, HTTP 403 or
 * error code 23003. Any other outcome returns true, including an exception thrown while checking.
 */
using PriroTix.UI.Core;
using PriroTix.UI.Services;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
    public static class RequestHelper
    {
        #region Public Methods

        /// <summary>
        /// Error codes in the ignore list skip the check, unless the code is 23003, which is always
        /// checked. Because IgnoreErrorCodes returns an empty list, no code is currently skipped.
        /// </summary>
        public static async Task<bool> VerifyServiceResponse(ServiceResponse dataResponse)
        {
            try
            {
                var ignoreList = IgnoreErrorCodes();
                var invalidToken = dataResponse.ErrorCode == 23003;

                if (!(ignoreList != null && ignoreList.Count > 0 && ignoreList.Contains(dataResponse.ErrorCode))
                    || invalidToken)
                {
                    // Only 401 and 403 count as unauthorized; other failing status codes still
                    // return true.
                    bool isAuthorized = !(dataResponse.StatusCode == HttpStatusCode.Unauthorized)
                        && !(dataResponse.StatusCode == HttpStatusCode.Forbidden);

                    if (!isAuthorized || invalidToken)
                    {
                        if (!isAuthorized)
                        {
                        }
                        else if (invalidToken)
                        {
                            if (ignoreList == null)
                                ignoreList = new List<int>();

                            isAuthorized = false;
                        }

                        // Navigation to the logout page is awaited before false is returned, so
                        // callers get the result after the navigation has run.
                        await NavigationHelper.GoToAsync(PageType.LogoutUnauthorized);
                    }
                    else
                    {
                    }

                    return isAuthorized;
                }
            }
            catch (Exception)
            {
            }

            // Reached when the ignore list skips the check, or when an exception such as a null
            // response is swallowed.
            return true;
        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        public static List<int> IgnoreErrorCodes()
        {
            return new List<int>();
        }

        #endregion Public Methods
    }
}
