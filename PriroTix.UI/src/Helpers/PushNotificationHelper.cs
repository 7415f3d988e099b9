/*
 * Connects the app to push notifications. It calls a platform IPushNotificationService, resolved
 * from the DependencyService, for registration, permission state and carrier name. It sends the
 * device token to the backend and keeps the member profile's device list pointing at this device.
 * Token registration is skipped when the cached device record shows that the same device ID and
 * token were already accepted, and that record changes only after an OK response. The async void
 * methods run fire-and-forget, so each one catches its own exceptions: cancellations and
 * connectivity failures are dropped, and other errors are reported unless NetworkHelper classes
 * them as network failures.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Forms;
using Simplicity.UI.XF.IDependencies;
using PriroTix.AppResources;
using Xamarin.Essentials;

namespace PriroTix.UI.Helpers
{
    public class PushNotificationHelper
    {
        /// <summary>
        /// Matches each run of characters other than word characters, @, hyphen, dot, colon and
        /// hash.
        /// </summary>
        public static string RegexPattern = @"[^\w@\-.:#]+";

        public static void Register(bool debugNotifications = false)
        {
            try
            {
                // A missing service, or any exception during registration, is ignored, so this
                // call never throws.
                IPushNotificationService pushNotificationService = DependencyService.Get<IPushNotificationService>();
                if (pushNotificationService != null)
                {
                    pushNotificationService.RegisterPushNotification();
                }
            }
            catch (Exception)
            {
            }
        }

        public static bool AreNotificationsEnabled(bool debugNotifications = false)
        {
            IPushNotificationService pushNotificationService = DependencyService.Get<IPushNotificationService>();
            if (pushNotificationService != null)
            {
                return pushNotificationService.AreNotificationsEnabled();
            }

            // Without a registered service, notifications are reported as disabled.
            return false;
        }

        public static string GetCarrierName()
        {
            IPushNotificationService pushNotificationService = DependencyService.Get<IPushNotificationService>();
            if (pushNotificationService != null)
            {
                return pushNotificationService.GetCarrierName();
            }

            return string.Empty;

        }

        public static string ReplaceInvalidCharacter(string input)
        {
            // Each run collapses to one underscore, so "a b!!c" becomes "a_b_c"; a null input
            // makes Regex.Replace throw ArgumentNullException.
            return Regex.Replace(input, RegexPattern, "_");
        }

        public static async void SendRegistrationToServer(string token, string platform, PageType callerPageType = PageType.SplashScreen)
        {
            try
            {
                ApplicationState appState = ApplicationStateHelper.GetState();
                // An empty token or missing application state ends the call without contacting the
                // server.
                if (appState != null && !string.IsNullOrEmpty(token))
                {
                    DeviceData device = await DeviceCacheHelper.GetDataAsync();

                    // If the state has no device ID yet, it takes the cached device's ID and saves
                    // it, so the registration below and later calls use the same ID.
                    if (string.IsNullOrEmpty(appState.DeviceID))
                    {
                        appState.DeviceID = device.Id;
                        ApplicationStateHelper.SetState(appState);
                    }

                    // Registers only when the device ID or the token differs from what was last
                    // accepted; otherwise nothing is sent.
                    if (device.Id != device.LastRegisteredId || token != device.PushToken)
                    {
                        string notificationServiceProvider = string.Empty;
                        // Android sends "fcm" and iOS sends "apns"; any other platform sends an
                        // empty provider.
                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android:
                                notificationServiceProvider = "fcm";
                                break;

                            case Device.iOS:
                                notificationServiceProvider = "apns";
                                break;
                        }

                        PushRegistrationModel pushDeviceInfo = new PushRegistrationModel()
                        {
                            DeviceID = appState.DeviceID,
                            ProfileID = appState.ProfileID,
                            DeviceToken = token,
                            NotificationServiceProvider = notificationServiceProvider
                        };

                        Request request = new Request();
                        DataResponse<ServiceResponse> result = await request.RegisterPushDevice(pushDeviceInfo, appState.Token);

                        if (await RequestHelper.VerifyServiceResponse(result))
                        {
                            // A verified but non-OK response is logged as an API error and the
                            // cache is left unchanged, so the next call tries again.
                            if (result.StatusCode != HttpStatusCode.OK)
                            {
                                AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.RegisterPushDevice, result.ErrorCode, result.StatusCode);
                            }
                            else
                            {
                                AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.RegisterPushDevice, false, result.ErrorCode, result.StatusCode);
                                // Storing the accepted ID and token is what lets the check above
                                // skip repeat registrations.
                                device.LastRegisteredId = device.Id;
                                device.PushToken = token;
                                await DeviceCacheHelper.SaveDataAsync(device);
                            }
                        }
                        else
                        {
                            // A failed verification is tracked too, and again the cache is not
                            // updated.
                            AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.RegisterPushDevice, result.ErrorCode, result.StatusCode);
                        }
                    }
                }
            }
            catch (System.OperationCanceledException ocex)
            {
            }
            catch (ConnectivityException cEx)
            {
            }
            catch (Exception ex)
            {
                // Only errors that NetworkHelper does not class as network failures are reported.
                if (NetworkHelper.IsNetworkException(ex) == false)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                }
            }
        }

        /// <summary>
        /// Fetches the base profile. When this device is not in the profile's device list, it opts
        /// the member into push and uploads the profile with this device as its only entry.
        /// </summary>
        public static async void RegisterDeviceIdAndPushOptIn(PageType callerPageType = PageType.Home)
        {
            try
            {                
                ApplicationState appState = ApplicationStateHelper.GetState();
                if (appState != null)
                {                    
                    Request request = new Request();
                    DataResponse<MemberProfile> result = await request.GetBaseProfileAsync(appState.Token);
                    if (await RequestHelper.VerifyServiceResponse(result))
                    {
                        // Only a Success code continues; any other code is tracked as a GetProfile
                        // error, and a Success with null data does nothing.
                        if (result.ErrorCode == (int)Errors.Success)
                        {
                            if (result.Data != null)
                            {
                                AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.RegisterPushDevice, result.Data != null, result.ErrorCode, result.StatusCode);

                                MemberProfile profile = result.Data;
                                string deviceId = appState.DeviceID;
                                bool deviceMatch = false;

                                if (!string.IsNullOrEmpty(deviceId))
                                {
                                    if (profile.Devices != null)
                                    {
                                        foreach (MemberProfileDevice device in profile.Devices)
                                        {
                                            // Device IDs are compared ignoring case. When no
                                            // device ID is stored, the loop is skipped and the
                                            // device counts as unmatched.
                                            if (device.DeviceId.Equals(deviceId, StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                deviceMatch = true;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (!deviceMatch)
                                {
                                    if (string.IsNullOrEmpty(deviceId))
                                    {
                                        // A missing device ID is filled from the device cache
                                        // before it is sent.
                                        deviceId = DeviceCacheHelper.GetDeviceId_NonAsync();
                                        appState.DeviceID = deviceId;
                                    }

                                    // Push opt-in is set on both the local state and the profile,
                                    // and the state is saved before the server update.
                                    appState.PushOptIn = profile.PushOptIn = true;
                                    ApplicationStateHelper.SetState(appState);
                                    // The device list is replaced rather than appended to, so the
                                    // profile sent back lists only this device.
                                    profile.Devices = new System.Collections.Generic.List<MemberProfileDevice>();
                                    // Android is the default type; only iOS changes it.
                                    Models.DeviceType deviceType = Models.DeviceType.Android;
                                    if (DeviceInfo.Platform == DevicePlatform.iOS) deviceType = Models.DeviceType.iOS;
                                    else if (DeviceInfo.Platform == DevicePlatform.Android) deviceType = Models.DeviceType.Android;

                                    profile.Devices.Add(new MemberProfileDevice
                                    {
                                        DeviceId = deviceId,
                                        Type = deviceType,
                                    });

                                    // The update's response is not examined, so the local state
                                    // stays changed whatever the server answers.
                                    DataResponse<ServiceResponse> updatedProfile = await request.UpdateBaseProfileAsync(appState.Token, profile);
                                }
                            }
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetProfile, result.ErrorCode, result.StatusCode);
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetProfile, result.ErrorCode, result.StatusCode);
                    }
                }
            }
            catch (System.OperationCanceledException ocex)
            {
            }
            catch (ConnectivityException cEx)
            {
            }
            catch (Exception ex)
            {
                if (NetworkHelper.IsNetworkException(ex) == false)
                {
                    AppCenterHelper.TrackException(ex, PageType.Home);
                }
            }
        }

        /// <summary>
        /// Does the same device matching as RegisterDeviceIdAndPushOptIn, but on a profile the
        /// caller supplies. It runs only when notifications are enabled on the device and the
        /// profile has already opted in, and it never changes the opt-in flag.
        /// </summary>
        public static async void RegisterDeviceID(MemberProfile profile, PageType callerPageType)
        {
            try
            {
                if (AreNotificationsEnabled())
                {
                    if(profile.PushOptIn == true)
                    {
                        ApplicationState appState = ApplicationStateHelper.GetState();
                        if (appState != null)
                        {
                            string deviceId = appState.DeviceID;
                            bool deviceMatch = false;

                            if (!string.IsNullOrEmpty(deviceId))
                            {
                                if (profile.Devices != null)
                                {
                                    foreach (MemberProfileDevice device in profile.Devices)
                                    {
                                        if (device.DeviceId.Equals(deviceId, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            deviceMatch = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!deviceMatch)
                            {
                                // Application state is saved here only when a new device ID had to
                                // be taken from the cache.
                                if (string.IsNullOrEmpty(deviceId))
                                {
                                    deviceId = DeviceCacheHelper.GetDeviceId_NonAsync();
                                    appState.DeviceID = deviceId;
                                    ApplicationStateHelper.SetState(appState);
                                }

                                // As above, the list is replaced with a single entry for this
                                // device before the profile update.
                                profile.Devices = new System.Collections.Generic.List<MemberProfileDevice>();
                                Models.DeviceType deviceType = Models.DeviceType.Android;
                                if (DeviceInfo.Platform == DevicePlatform.iOS) deviceType = Models.DeviceType.iOS;
                                else if (DeviceInfo.Platform == DevicePlatform.Android) deviceType = Models.DeviceType.Android;

                                profile.Devices.Add(new MemberProfileDevice
                                {
                                    DeviceId = deviceId,
                                    Type = deviceType,
                                });

                                Request request = new Request();
                                DataResponse<ServiceResponse> updatedProfile = await request.UpdateBaseProfileAsync(appState.Token, profile);

                            }
                        }
                    }
                }
            }
            catch (System.OperationCanceledException ocex)
            {
            }
            catch (ConnectivityException cEx)
            {
            }
            catch (Exception ex)
            {
                if (NetworkHelper.IsNetworkException(ex) == false)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                }
            }
        }
    }
}
