/*
 * Loads the app settings from the local cache and the server, starts ApplicationModel.Instance
 * with them, and broadcasts SETTINGS_LOADED or SETTINGS_NOT_LOADED through MessagingCenter.
 * LoadNornenorAppSettingsAsync is the entry point. Offline, it uses the cached copy and waits for
 * INTERNET_CONNECTION_ACTIVE before loading again. Online, CheckForUpdatedSettings sends a
 * conditional request built from the cached LastModified, then refreshes or confirms the cache.
 * When the request fails, it shows a retry popup whose OK answer runs the check again through
 * CheckAppSettingsValid. The static m_InProgress flag lets only one load run at a time.
 */
using Newtonsoft.Json;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Xamarin.Essentials;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using Peltebex.NornenorSettings.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public static class AppSettingsHelper
    {
        #region Fields

        /// <summary>
        /// Set for the whole of a load and cleared in its finally block, so later calls made during
        /// a running load return without doing anything.
        /// </summary>
        private static bool m_InProgress = false;
        private static bool m_DebugEnabled = false;

        #endregion

        #region Methods

        public static async Task LoadNornenorAppSettings(PriroTix.UI.Core.PageType callerPageType)
        {
            await LoadNornenorAppSettingsAsync(callerPageType, false, false);
        }

        public static async Task LoadNornenorAppSettingsAsync(PriroTix.UI.Core.PageType callerPageType, bool forceUpdate = false, bool tryWithoutInternet = false)
        {
            if (!m_InProgress)
            {
                m_InProgress = true;

                try
                {
                    ApplicationSettingsModel appSettings = await ApplicationSettingsCacheHelper.GetDataAsync();

                    // Offline without tryWithoutInternet, a cached copy is applied at once if one
                    // exists, and a reload is queued for when the connection returns.
                    if (Connectivity.NetworkAccess != NetworkAccess.Internet && !tryWithoutInternet)
                    {
                        if (appSettings.AppSettings != null)
                        {
                            ApplicationModel.Instance.Init(appSettings, callerPageType);
                            MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED");
                        }
                        UpdateWhenInternetActive(callerPageType);
                    }
                    else
                    {
                        // With tryWithoutInternet set and no connection, it waits 2 seconds and
                        // then calls the server anyway, in case connectivity recovers.
                        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                        {
                            await Task.Delay(2000);
                        }
                        await CheckForUpdatedSettings(callerPageType, forceUpdate);
                    }
                }
                catch (System.OperationCanceledException opCanEx)
                { 
                    MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED");
                }
                catch (ConnectivityException connEx)
                {
                    MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED");
                }
                catch (Exception ex)
                {
                    AppCenterHelper.TrackException(ex, callerPageType);
                    MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_NOT_LOADED");
                }
                finally
                {
                    m_InProgress = false;
                }
            }
        }

        /// <summary>
        /// Acts as a one-shot handler. On the first INTERNET_CONNECTION_ACTIVE message it starts a
        /// reload without awaiting it, then removes its own subscription.
        /// </summary>
        private static void UpdateWhenInternetActive(PriroTix.UI.Core.PageType callerPageType)
        {
            MessagingCenter.Subscribe<MessageCenterData>(MessagingHelper.MsgObj, "INTERNET_CONNECTION_ACTIVE", (MessageCenterData sender) =>
            {
                LoadNornenorAppSettings(callerPageType);
                MessagingCenter.Unsubscribe<MessageCenterData>(MessagingHelper.MsgObj, "INTERNET_CONNECTION_ACTIVE");
            });
        }

        public static bool IsInProgress()
        {
            return m_InProgress;
        }

        /// <summary>
        /// Shows an error popup with Retry and Cancel buttons. The simplified error text combines
        /// the error code, the HTTP status and the page type.
        /// </summary>
        public static async Task<PopupDialogResult> RetryGetAppSettingsAsync(int errorCode, System.Net.HttpStatusCode statusCode, PageType pageType)
        {
            AnalyticsHelper.TrackPopup(default(PromptType));

            string retryButtonText = HomePage.Button_Retry;
            string cancelButtonText = HomePage.Button_Cancel;
            string simplifiedError = PopupMessage.GetSimplifiedErrorCode(errorCode, (int)statusCode, (int)pageType, null);
            var popupPage = new OkCancelPopupPage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.ConnectivityError_ApplicationSettings, retryButtonText, cancelButtonText, null, null, simplifiedError);
            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Like RetryGetAppSettingsAsync, but the popup has only a Retry button, so the user cannot
        /// dismiss it without retrying.
        /// </summary>
        public static async Task<PopupDialogResult> ForceRetryGetAppSettingsAsync(int errorCode, System.Net.HttpStatusCode statusCode, PageType pageType)
        {
            AnalyticsHelper.TrackPopup(default(PromptType));

            string retryButtonText = HomePage.Button_Retry;
            string simplifiedError = PopupMessage.GetSimplifiedErrorCode(errorCode, (int)statusCode, (int)pageType, null);
            var popupPage = new DefaultPopupPage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.ConnectivityError_ApplicationSettings, simplifiedError, retryButtonText);
            return await popupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Contacts the server only when the current settings report ShouldCheck. Because the retry
        /// popups call back into this method, that flag is checked again on each retry.
        /// </summary>
        public static async Task CheckAppSettingsValid(PriroTix.UI.Core.PageType calledFrom)
        {
            if (ApplicationModel.Instance.ApplicationSettings.ShouldCheck) 
            {
                await CheckForUpdatedSettings(calledFrom);
            }
        }

        private static async Task CheckForUpdatedSettings(PriroTix.UI.Core.PageType callerPageType, bool forceUpdate = false)
        {
            Request request = new Request();
            ApplicationSettingsModel cachedSettings = await ApplicationSettingsCacheHelper.GetDataAsync();
            // Unless forceUpdate is set, the cached LastModified goes with the request so the
            // server can answer 304 NotModified. Passing null asks for the full settings.
            DataResponse<ApplicationSettingsResponse> dataResponse = await request.GetNornenorAppSettings(forceUpdate ? null : cachedSettings.LastModified);

            // The check time is recorded using the server time before the result is looked at,
            // whether the call succeeded or not.
            await ApplicationSettingsCacheHelper.CheckedForUpdatedAppSettingsAsync(dataResponse?.ServerTime);
            // Counts as success when ErrorCode is 0 or the status is NotModified. A success with
            // no data and no 304 leaves the cache untouched and sends no message.
            if (dataResponse?.ErrorCode == 0 || dataResponse?.StatusCode == System.Net.HttpStatusCode.NotModified)
            {
                AnalyticsServiceHelper.TrackApiCall(callerPageType, ApiEndpoint.GetNornenorSettingsAuth, dataResponse.Data != null, dataResponse.ErrorCode, dataResponse.StatusCode);

                if (dataResponse.StatusCode == System.Net.HttpStatusCode.NotModified)
                {
                    // On 304 the cached settings are marked still valid and then read again, so
                    // Init receives the cache as it is after that update.
                    await ApplicationSettingsCacheHelper.ConfirmAppSettingsStillValidAsync(dataResponse?.ServerTime);

                    cachedSettings = await ApplicationSettingsCacheHelper.GetDataAsync();
                    ApplicationModel.Instance.Init(cachedSettings, callerPageType);
                    MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED");
                }
                else if (dataResponse.Data != null)
                {
                    await ApplicationSettingsCacheHelper.UpdateAppSettingsAsync(dataResponse);

                    ApplicationSettingsModel latestAppSettings = await ApplicationSettingsCacheHelper.GetDataAsync();
                    ApplicationModel.Instance.Init(latestAppSettings, callerPageType);
                    MessagingCenter.Send<MessageCenterData>(MessagingHelper.MsgObj, "SETTINGS_LOADED");
                }
            }
            else
            {
                // On failure with a cached copy, the user is prompted only if that copy has
                // expired. An unexpired copy stays in use without any message.
                if (cachedSettings?.AppSettings != null)
                {
                    if (cachedSettings.Expired)
                    {
                        PopupDialogResult result = await RetryGetAppSettingsAsync(dataResponse.ErrorCode, dataResponse.StatusCode, callerPageType);
                        if (result == PopupDialogResult.OKButton)
                        {
                            await CheckAppSettingsValid(callerPageType);
                        }
                    }
                }
                else
                {
                    // With nothing cached there is no settings source at all, so the error is
                    // tracked and the popup without a cancel button is shown.
                    AnalyticsServiceHelper.TrackApiError(callerPageType, ApiEndpoint.GetNornenorSettingsAuth, dataResponse?.ErrorCode ?? 0, dataResponse?.StatusCode ?? (System.Net.HttpStatusCode)0);

                    PopupDialogResult result = await ForceRetryGetAppSettingsAsync(dataResponse.ErrorCode, dataResponse.StatusCode, callerPageType);
                    if (result == PopupDialogResult.OKButton)
                    {
                        await CheckAppSettingsValid(callerPageType);
                    }
                }
            }
        }

        #endregion
    }
}
