using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Services;

namespace PriroTix.UI.Models
{
    public class ApplicationStateHelper
    {
        /// <summary>
        /// List of pages that should be considered as user being logged out, as app state should not be affected from these screens.
        /// </summary>
        private static List<string> m_LoggedOutPages = new List<string>()
        {
            "GetStarted",
            "Login",
            "ResetPassword",
            "UnSubscribe"
        };
        public static string APPLICATIONSTATEKEY = "APP-STATE";

        /// <summary>
        /// Used to get the current state of the app regarding if the user is logged in or not.
        /// </summary>
        public static ApplicationState? GetState()
        {
            /* Get the Application state from Application Instance first */
            ApplicationState? state = ApplicationModel.Instance.AppState;

            try
            {
                /* 
                 * However if the app doesnt have anything in the State
                 * Check if there is any Application State in Device Preference
                 */
                if (state == null)
                {
                    if (Application.Current.Properties.ContainsKey(APPLICATIONSTATEKEY))
                    {
                        string? stateString = Application.Current.Properties[APPLICATIONSTATEKEY] as string;
                        state = JsonConvert.DeserializeObject<ApplicationState>(stateString);
                    }
                }

                if (state != null)
                {
                    // A state missing a token, profile or card number, or holding an expired
                    // token, counts as signed out and is dropped from memory.
                    if (string.IsNullOrEmpty(state.Token) ||
                        string.IsNullOrEmpty(state.ProfileID) ||
                        state.TokenExpired ||
                        string.IsNullOrEmpty(state.CardNumber)
                    )
                    {
                        state = null;
                        ApplicationModel.Instance.SetAppState(null);
                    }
                    else
                    {
                        ApplicationModel.Instance.SetAppState(state);
                    }
                }
            }
            catch
            {
                // A bad or unreadable saved state is wiped. The task is not awaited, so the return
                // below runs before the save finishes.
                ClearStateAsync();
            }

            // Returns the in-memory state, so a rejected or failed load gives null.
            return ApplicationModel.Instance.AppState;
        }

        /// <summary>
        /// Used to set the current state of the app regarding if the user is logged in or not.
        /// </summary>
        /// <param name="state"></param>
        public static void SetState(ApplicationState state)
        {
            // Reference comparison only. Mutating the same instance and passing it back skips
            // SetAppState but still persists it.
            if (ApplicationModel.Instance.AppState == null || ApplicationModel.Instance.AppState != state)
            {
                ApplicationModel.Instance.SetAppState(state);
            }

            /* Save to device preference as well */
            string serializedState = JsonConvert.SerializeObject(state);
            Application.Current.Properties[APPLICATIONSTATEKEY] = serializedState;
            // The save is not awaited, so the write can still be pending when this method returns.
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Used to clear the current state of the app.
        /// </summary>
        public static async Task ClearStateAsync()
        {
            try
            {
                ApplicationModel.Instance.SetAppState(null);

                // An empty string is stored instead of removing the key. On the next load it
                // deserializes to null, so GetState treats it as signed out.
                Application.Current.Properties[APPLICATIONSTATEKEY] = string.Empty;
                await Application.Current.SavePropertiesAsync();
            }
            catch { }
        }

        /// <summary>
        /// Used to refresh the token of the current state when it is due.
        /// </summary>
        public static async Task RefreshTokenIfNecessary()
        {
            // GetState has already discarded expired tokens, so an expired token is never sent for
            // refresh from here.
            ApplicationState state = GetState();

            try
            {
                // A state with no TokenReceived has no base time, so it is never refreshed.
                if (state != null && state.TokenReceived != DateTime.MinValue)
                {
                    bool refreshToken = false;
                    /*
                     * Check if we are using shorter tokens that last only for a number of days.
                     * Normally the difference between the token received and token expiry is you numbers of days ahead.
                     */
                    if (state.TokenExpiry > state.TokenReceived && state.TokenExpiry.Subtract(state.TokenReceived).TotalDays > 30)
                    {
                        double refreshAfterDays = state.TokenExpiry.Subtract(state.TokenReceived).TotalDays / 2;
                        if (state.TokenReceived.AddDays(refreshAfterDays) < DateTime.Now)
                        {
                            refreshToken = true;
                        }
                    }
                    else if (AppSettings.APIConfig.RefreshTokenIntervalInHours > 0 && state.TokenReceived.AddHours(AppSettings.APIConfig.RefreshTokenIntervalInHours) < DateTime.Now)
                    {
                        refreshToken = true;
                    }
                    /* 
                     * Refresh the token if it is expired or it will expire in the next 12 hours since this is when the user may be using the app the most.
                     * The TokenHandler already ensures that when calling any API it will not use an expired token.
                     * At the moment the API does not place a limit on how long a token has been expired for.
                     */
                    else if (state.TokenExpiry.AddHours(-12) < DateTime.Now)
                    {
                        refreshToken = true;
                    }

                    if (refreshToken)
                    {
                        Request request = new Request();
                        DataResponse<OAuthTokenResponse> refreshTokenResponse = await request.RefreshTokenAsync(state.Token);

                        /* refresh token - if 0 - just update the app state */
                        if (refreshTokenResponse.ErrorCode == 0)
                        {
                            /* update token and expiry */
                            state.Token = refreshTokenResponse.Data.Token;
                            // Only a zero ErrorCode replaces the token. Any other code keeps the
                            // old one without raising an error.
                            state.TokenExpiry = refreshTokenResponse.Data.TokenExpiry;
                            state.TokenReceived = DateTime.Now;

                            SetState(state); /* set updated state */
                        }
                    }
                }
            }
            catch { }
        }
    }
}
