/*
 * Builds named analytics events with string parameters and passes them to one tracking back end.
 * Each public Track method fills a new dictionary and hands it to TrackEvent. TrackEvent checks
 * the opt-in flag, adds the stored user id, resolves the service and catches any failure. The
 * static state (m_UserId, EventTrackingService, UseAnalyticsHelper) is shared by every caller, so
 * SetUserId and the opt-in flag must be set before events can go out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.PromptTypes;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// Sends the app's analytics events (navigation, login, registration, popups and API calls)
    /// to <see cref="EventTrackingService"/>, or, while that is not set, to the
    /// <see cref="IAnalyticsService"/> registered with the DependencyService. Nothing is sent
    /// unless the user opted in (<see cref="UseAnalyticsHelper"/>).
    /// </summary>
    public class AnalyticsHelper
    {
        /// <summary>
        /// Stored by SetUserId and added by TrackEvent as the user_id parameter to every later
        /// event that doesn't supply its own.
        /// </summary>
        private static string m_UserId;

        /// <summary>
        /// The service events are sent to.
        /// </summary>
        public static IAnalyticsService EventTrackingService { get; set; }

        /// <summary>
        /// Whether the user opted in to analytics; null when not known, which sends nothing.
        /// </summary>
        public static bool? UseAnalyticsHelper { get; set; }

        /// <summary>
        /// The signed-in user the following events belong to; null for none.
        /// </summary>
        public static void SetUserId(string userId)
        {
            m_UserId = userId;
        }

        /// <summary>
        /// The prompt type as an event parameter value, e.g. "yes_no_prompt".
        /// </summary>
        public static string GetPromptType(PromptType promptType)
        {
            // Inserts an underscore wherever a lowercase letter is followed by an uppercase one,
            // then lowercases the result. So YesNoPrompt becomes Yes_No_Prompt and then
            // yes_no_prompt. Runs of capitals or digits get no underscore.
            return Regex.Replace(promptType.ToString(), "(?<=[a-z])(?=[A-Z])", "_").ToLowerInvariant();
        }

        /// <summary>
        /// Notes that an event was not sent because analytics is off.
        /// </summary>
        public static void AnalyticsHelperDissabledMessage()
        {
            // Debug.WriteLine is compiled only into debug builds, so release builds drop disabled
            // events silently.
            Debug.WriteLine("Analytics is disabled: the event was not sent.");
        }

        public static void TrackPopup(PromptType promptType)
        {
            TrackEvent("prompt_popup", new Dictionary<string, string> { { "prompt_type", GetPromptType(promptType) } });
        }

        public static void TrackPopup(PromptType promptType, Enum specificPromptType)
        {
            // prompt_detail is the enum member's name, or null when no specific type is passed.
            TrackEvent("prompt_popup", new Dictionary<string, string>
            {
                { "prompt_type", GetPromptType(promptType) },
                { "prompt_detail", specificPromptType?.ToString() }
            });
        }

        public static void TrackNavigation(string page)
        {
            TrackEvent("screen_view", new Dictionary<string, string> { { "screen_name", page } });
        }

        public static void TrackCategoryNavigation(string page, string categoryId, string categoryName)
        {
            TrackEvent("category_view", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "category_id", categoryId },
                { "category_name", categoryName }
            });
        }

        public static void TrackLogin(string page, string method, string userId, bool registrationComplete)
        {
            // Passing user_id here, even as null, stops TrackEvent from adding the stored
            // m_UserId, so the event carries the id given to this call.
            TrackEvent("login", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "method", method },
                { "user_id", userId },
                { "registration_complete", registrationComplete.ToString() }
            });
        }

        public static void TrackLoginFailed(string page, string method, bool registrationComplete, int errorCode, HttpStatusCode statusCode)
        {
            // Booleans are sent as True or False, and the status code as its number; for example,
            // HttpStatusCode.Unauthorized is sent as 401.
            TrackEvent("login_failed", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "method", method },
                { "registration_complete", registrationComplete.ToString() },
                { "error_code", errorCode.ToString() },
                { "status_code", ((int)statusCode).ToString() }
            });
        }

        public static void TrackLogout(string page, bool tokenExpired, bool unauthorized)
        {
            TrackEvent("logout", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "token_expired", tokenExpired.ToString() },
                { "unauthorized", unauthorized.ToString() }
            });
        }

        public static void TrackRegistration(string page, string method, string userId)
        {
            TrackEvent("sign_up", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "method", method },
                { "user_id", userId }
            });
        }

        public static void TrackApiCall(string page, string endpoint, bool dataReturned, int errorCode, HttpStatusCode statusCode)
        {
            // Has the same parameters as api_error plus data_returned, so both events can be
            // compared by endpoint and status.
            TrackEvent("api_call", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "endpoint", endpoint },
                { "data_returned", dataReturned.ToString() },
                { "error_code", errorCode.ToString() },
                { "status_code", ((int)statusCode).ToString() }
            });
        }

        public static void TrackApiError(string page, string endpoint, int errorCode, HttpStatusCode statusCode)
        {
            TrackEvent("api_error", new Dictionary<string, string>
            {
                { "screen_name", page },
                { "endpoint", endpoint },
                { "error_code", errorCode.ToString() },
                { "status_code", ((int)statusCode).ToString() }
            });
        }

        private static void TrackEvent(string name, Dictionary<string, string> parameters)
        {
            // Both null (not yet known) and false stop here, so events sent before the user
            // answers are dropped, not queued.
            if (UseAnalyticsHelper != true)
            {
                AnalyticsHelperDissabledMessage();
                return;
            }

            try
            {
                // The dictionary passed in is changed in place, which does no harm because every
                // caller builds a new one. EventTrackingService is used when set; otherwise the
                // DependencyService is asked on each event. When neither yields a service, the
                // event is dropped without an error.
                if (m_UserId != null && !parameters.ContainsKey("user_id"))
                    parameters.Add("user_id", m_UserId);

                (EventTrackingService ?? DependencyService.Get<IAnalyticsService>())?.TrackEvent(name, parameters);
            }
            catch (Exception ex)
            {
                // Analytics never stops the app.
                Debug.WriteLine($"Analytics event {name} was not sent: {ex.Message}");
            }
        }
    }
}
