/*
 * Signs a member in with email and password and routes them to the next page.
 * LoginAndLoadProfileAsync calls the login service, checks the app version in the response, and on
 * a complete success stores the token, expiry and profile as ApplicationState, registers push
 * notifications when opted in, then navigates through one of three redirect methods, each of which
 * clears IsBusy. A member with incomplete registration gets no stored state and is sent to the
 * complete-registration page. Failures and exceptions surface as popups, and the outcome is
 * tracked for analytics.
 */
using Simplicity.UI.XF.Helpers;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PriroTix.UI.ViewModels
{
    public class BaseLoginViewModel  : BaseViewModel
    {
        /// <summary>
        /// Returns true on every path, so the result does not report whether the login succeeded;
        /// success shows only as navigation and stored state.
        /// </summary>
        public async Task<bool> LoginAndLoadProfileAsync(string email, string password, PageType continueToPage = PageType.Home, CancellationToken? cancellationToken = default(CancellationToken?))
        {
            Request request = new Request();
            
            try
            {
                DataResponse<MemberLogin> loginResult = await request.LoginAsync(email, password, cancellationToken);

                if (await VerifyValidAppVersionFromResponse(loginResult).ConfigureAwait(true))
                {
                    // If the view model was disposed while awaiting, it stops here without storing
                    // state or navigating.
                    if (IsDisposed) return true;
                    // Success needs status OK, error code 0 and non-null data, profile and card; a
                    // 200 reply missing the card falls into the failure branch below.
                    if (loginResult.StatusCode == HttpStatusCode.OK && loginResult.ErrorCode == 0 && loginResult.Data != null && loginResult.Data.Profile != null && loginResult.Data.Card != null)
                    {
                        m_Token = loginResult.Data.Token;
                        DateTime expiryDate = loginResult.Data.TokenExpiry;
                        // Keeps only the date part of the expiry; for example, an expiry at 18:30
                        // becomes midnight of that same day.
                        m_TokenExpiry = new DateTime(expiryDate.Year, expiryDate.Month, expiryDate.Day);
                        m_ProfileID = loginResult.Data.Profile.ProfileID;
                        AnalyticsServiceHelper.TrackLogin(PageType.Login, LoginMethod.Email, m_ProfileID, loginResult.Data.Profile.RegistrationComplete);

                        // No ApplicationState is stored on this path, so the member is not yet
                        // signed in app-wide.
                        if (loginResult.Data.Profile.RegistrationComplete == false)
                        {
                            RedirectToCompleteRegistrationPage(loginResult.Data);
                        }
                        else
                        {
                            // TokenReceived uses local time, not UTC.
                            ApplicationState appState = new ApplicationState
                            {
                                Token = m_Token,
                                TokenExpiry = m_TokenExpiry,
                                ProfileID = m_ProfileID,
                                CardNumber = loginResult.Data.Card.CardNumber,
                                JoinDate = loginResult.Data.Card.JoinDate,
                                FirstName = loginResult.Data.Profile.FirstName,
                                LastName = loginResult.Data.Profile.LastName,
                                MobileNumber = loginResult.Data.Profile.MobileNumber,
                                PushOptIn = loginResult?.Data?.Profile?.PushOptIn == true,
                                Country = loginResult.Data.Profile.Country,
                                DeviceID = DeviceCacheHelper.GetDeviceId_NonAsync(),
                                TokenReceived = System.DateTime.Now
                            };
                            // Stored before any push registration or redirect below.
                            ApplicationStateHelper.SetState(appState);

                            if (loginResult.Data.Profile.PushOptIn == true)
                            {
                                // Push registration needs both the profile opt-in and device
                                // notifications enabled.
                                if (PushNotificationHelper.AreNotificationsEnabled(false))
                                {
                                    PushNotificationHelper.Register(false);
                                    PushNotificationHelper.RegisterDeviceID(loginResult.Data.Profile, PageType.Login);
                                }
                            }
                            
                            // Home is the default target when the caller names no page.
                            if (continueToPage == PageType.Home)
                            {
                                RedirectToHomePage(loginResult.Data);
                            }
                            else
                            {
                                RedirectToSpecificPage(loginResult.Data, continueToPage);
                            }
                        }
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackLoginFailed(PageType.Login, LoginMethod.Email, loginResult.Data?.Profile?.RegistrationComplete == true, loginResult.ErrorCode, loginResult.StatusCode);

                        // 401 and 403 show a fixed login message instead of the generic error
                        // popup.
                        if (loginResult.StatusCode == HttpStatusCode.Unauthorized || loginResult.StatusCode == HttpStatusCode.Forbidden)
                        {
                            Simplicity.UI.XF.Helpers.AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Alert, Simplicity.UI.XF.PromptTypes.GeneralPromptType.Other);
                            PopupMessage.ShowMessage(string.Empty, ErrorMessages.Login_StatusCodeMessage_401);
                        }
                        else
                        {
                            // Every other failure shows a popup built from the service error code,
                            // status and details.
                            PopupMessage.Error(loginResult.ErrorCode, (int)loginResult.StatusCode, PageType.Login, loginResult.ErrorDetail, loginResult.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A timeout popup is shown only if the view is still alive and the caller did not
                // cancel the token itself.
                if (!IsDisposed && cancellationToken?.IsCancellationRequested != true)
                {
                    await PopupMessage.ConnectionTimeout().ConfigureAwait(true);
                }
            }
            catch (ConnectivityException)
            {
                await PopupMessage.ConnectionError().ConfigureAwait(true);
            }
            catch (Exception e)
            {
                // Network exceptions skip crash reporting, but the generic error popup below is
                // still shown for them.
                if (!Helpers.NetworkHelper.IsNetworkException(e))
                {
                    AppCenterHelper.TrackException(e, PageType.Login);
                }
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.Login).ConfigureAwait(true);
            }

            return true;
        }

        public void RedirectToHomePage(MemberLogin memberLogin)
        {
            AnalyticsServiceHelper.TrackNavigation(PageType.Home);
            // Hides the keyboard before leaving the login form; the complete-registration redirect
            // does not do this.
            KeyboardHelper.HideKeyboard();

            NavigationHelper.GoTo(PageType.Home, memberLogin);
            IsBusy = false;
        }
        
        public void RedirectToSpecificPage(MemberLogin memberLogin, PageType pageType)
        {
            AnalyticsServiceHelper.TrackNavigation(pageType);
            KeyboardHelper.HideKeyboard();
            NavigationHelper.GoTo(pageType, memberLogin);
            IsBusy = false;
        }

        public void RedirectToCompleteRegistrationPage(MemberLogin memberLogin)
        {
            AnalyticsServiceHelper.TrackNavigation(PageType.CompleteRegistration);
            NavigationHelper.GoTo(PageType.CompleteRegistration, memberLogin);
            IsBusy = false;
        }

        /// <summary>
        /// Set from the login response and copied into ApplicationState on success.
        /// </summary>
        private string m_Token;
        private DateTime m_TokenExpiry;
        private string m_ProfileID;
    }
}
