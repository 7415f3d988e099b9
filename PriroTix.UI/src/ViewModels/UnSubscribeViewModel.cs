/*
 * Sends an unsubscribe request for the request RSN and label code supplied at construction when
 * the bound submit command runs. UpdatePreferencesAsync does nothing unless SubmitEnabled is set.
 * If Confirm is false it only navigates back; otherwise it calls UnSubscribeAsync with the
 * app-state token, or with an empty token when none is usable. A success result shows a message
 * and an error code shows an error popup, and both then navigate back. Timeouts, connectivity
 * failures and other exceptions show popups and leave the user on the page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using Xamarin.Forms;
using PriroTix.AppResources;
using Simplicity.UI.XF.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;

namespace PriroTix.UI.ViewModels
{
    public class UnSubscribeViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for Confirm and SubmitEnabled; m_RequestRSN and m_LabelCode are passed
        /// unchanged to UnSubscribeAsync.
        /// </summary>
        bool m_Confirm;
        bool m_SubmitEnabled;
        string m_RequestRSN;
        string m_LabelCode;


        /// <summary>
        /// Each read builds a new Command around UpdatePreferences.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(UpdatePreferences);
            }
        }

        /// <summary>
        /// Both arguments are stored as given, without null or empty checks.
        /// </summary>
        public UnSubscribeViewModel(string requestRSN, string labelCode)
        {
            m_RequestRSN = requestRSN;
            m_LabelCode = labelCode;
        }

        public bool Confirm
        {
            get
            {
                return m_Confirm;
            }
            set
            {
                m_Confirm = value;
                OnPropertyChanged(nameof(Confirm));
            }
        }

        public bool SubmitEnabled
        {
            get
            {
                return m_SubmitEnabled;
            }
            set
            {
                m_SubmitEnabled = value;
                OnPropertyChanged(nameof(SubmitEnabled));
            }
        }

        /// <summary>
        /// Hands the work to BeginWorkAsync, so the command returns before the request finishes.
        /// </summary>
        void UpdatePreferences()
        {
            BeginWorkAsync(UpdatePreferencesAsync);
        }

        async Task<bool> UpdatePreferencesAsync()
        {
            // Reads the backing field; with submit disabled the method returns true without
            // sending anything or navigating.
            if (m_SubmitEnabled)
            {
                if (Confirm)
                {
                    Request request = new Request();

                    // The empty default means a missing, null, empty or expired token still lets
                    // the request go out, just with an empty token.
                    string token = string.Empty;

                    try
                    {
                        ApplicationState appState = VerifyValidAppState();
                        if (appState != null)
                        {
                            // The token is used only when it is non-empty and TokenExpired is
                            // false.
                            if (!string.IsNullOrEmpty(appState.Token) && !appState.TokenExpired)
                            {
                                token = appState.Token;
                            }
                        }

                        var result = await request.UnSubscribeAsync(token, m_LabelCode, m_RequestRSN, CancellationSource.Token);
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.UnSubscribe, ApiEndpoint.Unsubscribe, false, result.ErrorCode, result.StatusCode);
                            AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Message, Simplicity.UI.XF.PromptTypes.GeneralPromptType.SuccessMessage);
                            await PopupMessage.ShowMessage(UnSubscribePage.MarketingPreferences, UnSubscribePage.SuccessText);
                        }
                        else
                        {
                            // NotBusy is called only on the error-code branch, before the error
                            // popup is awaited.
                            NotBusy();
                            AnalyticsServiceHelper.TrackApiError(PageType.UnSubscribe, ApiEndpoint.Unsubscribe, result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.UnSubscribe, result.ErrorDetail, result.ErrorDescription);
                        }
                        // This is reached after both success and error codes, so the page closes
                        // either way; exceptions jump past it and the page stays open.
                        await BackPreviousPageAsync();
                    }
                    catch (OperationCanceledException)
                    {
                        // A timeout popup appears only when the view model is not disposed and its
                        // own CancellationSource did not request the cancel.
                        if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                        {
                            await PopupMessage.ConnectionTimeout();
                        }
                    }
                    catch (ConnectivityException)
                    {
                        PopupMessage.ConnectionError();
                    }
                    catch (Exception ex)
                    {
                        AppCenterHelper.TrackException(ex, PageType.UnSubscribe);
                        await PopupMessage.Error();
                    }
                }
                else
                {
                    await BackPreviousPageAsync();
                }
            }

            return true;
        }
    }
}
