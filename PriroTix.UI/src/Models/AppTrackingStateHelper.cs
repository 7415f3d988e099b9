using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Services;

namespace PriroTix.UI.Models
{
    public class AppTrackingStateHelper
    {
       public static string AppTrackingStateKEY = "APP-TRACKING-STATE";

        /// <summary>
        /// Used to get the current tracking state of the app.
        /// </summary>
        public static AppTrackingState? GetState()
        {
            /* Get the Application state from Application Instance first */
            AppTrackingState? state = ApplicationModel.Instance.AppTrackingState;

            try
            {
                /* 
                 * However if the app doesnt have anything in the State
                 * Check if there is any Application State in Device Preference
                 */
                if (state == null)
                {
                    if (Application.Current.Properties.ContainsKey(AppTrackingStateKEY))
                    {
                        string? stateString = Application.Current.Properties[AppTrackingStateKEY] as string;
                        state = JsonConvert.DeserializeObject<AppTrackingState>(stateString);
                    }
                }

                // Unlike the login state, any deserialized value is accepted without checks.
                if (state != null)
                {
                    /* No filter here, 
                     * just update it every end state of a screen to be saved from tracking widget's track optout.
                     */
                    ApplicationModel.Instance.SetAppTrackingState(state);
                }
            }
            catch
            {
                // Wipes the saved consent when it cannot be read. The task is not awaited.
                ClearStateAsync();
            }

            return ApplicationModel.Instance.AppTrackingState;
        }

        /// <summary>
        /// Used to save the current tracking state of the app.
        /// </summary>
        /// <param name="state"></param>
        public static void SetState(AppTrackingState state)
        {
            /* Save to device preference as well */
            string serializedState = JsonConvert.SerializeObject(state);
            Application.Current.Properties[AppTrackingStateKEY] = serializedState;
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Used to clear the current state of the app.
        /// </summary>
        public static async Task ClearStateAsync()
        {
            try
            {
                ApplicationModel.Instance.SetAppTrackingState(null);

                // An empty string is stored rather than removing the key, and it reads back as
                // null.
                Application.Current.Properties[AppTrackingStateKEY] = string.Empty;
                await Application.Current.SavePropertiesAsync();
            }
            catch { }
        }
    }
}
