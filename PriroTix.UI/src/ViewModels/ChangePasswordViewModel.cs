/*
 * Backs a change-password screen: three ValidatableObject fields hold the old, new and
 * confirmation passwords, and the constructor gives each a Basic not-null-or-empty rule. The
 * per-field commands check one field at a time. UpdateCommand checks all three fields and that the
 * two new passwords match, and only then posts the old and new password to the auth server's
 * change-password endpoint. Success shows a popup and navigates back, while server errors,
 * timeouts, connectivity failures and other exceptions each end in their own popup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        ValidatableObject<string> m_OldPassword;
        ValidatableObject<string> m_NewPassword;
        ValidatableObject<string> m_ConfirmNewPassword;
        string m_ErrorMessage;

        public ICommand ValidateOldPasswordCommand => new Command<ValidationType>(arg => ValidateOldPassword(arg));
        public ICommand ValidateNewPasswordCommand => new Command<ValidationType>(arg => ValidateNewPassword(arg));
        public ICommand ValidateConfirmNewPasswordCommand => new Command<ValidationType>(arg => ValidateConfirmNewPassword(arg));
        public ICommand UpdateCommand => new Command(() => ChangePassword());

        public ChangePasswordViewModel()
        {
            m_OldPassword = new ValidatableObject<string>();
            m_NewPassword = new ValidatableObject<string>();
            m_ConfirmNewPassword = new ValidatableObject<string>();

            // Rules are attached only to the objects built just above, so a ValidatableObject
            // assigned later through a property setter carries none of these rules.
            AddValidations();
        }

        public ValidatableObject<string> OldPassword
        {
            get => m_OldPassword;
            set
            {
                m_OldPassword = value;
                RaisePropertyChanged(() => OldPassword);
            }
        }

        public ValidatableObject<string> NewPassword
        {
            get => m_NewPassword;
            set
            {
                m_NewPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }

        public ValidatableObject<string> ConfirmNewPassword
        {
            get => m_ConfirmNewPassword;
            set
            {
                m_ConfirmNewPassword = value;
                RaisePropertyChanged(() => ConfirmNewPassword);
            }
        }

        public string ErrorMessage
        {
            get => m_ErrorMessage;
            set
            {
                m_ErrorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        void AddValidations()
        {
            m_OldPassword.Validations.Add(
                new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = ChangePasswordPage.Validation_OldPassword_Required,
                    ValidationType = ValidationType.Basic
                });

            m_NewPassword.Validations.Add(
                new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = ChangePasswordPage.Validation_NewPassword_Required,
                    ValidationType = ValidationType.Basic
                });

            m_ConfirmNewPassword.Validations.Add(
                new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = ChangePasswordPage.Validation_ConfirmPassword_Required,
                    ValidationType = ValidationType.Basic
                });
        }

        /// <summary>
        /// Each field check is stored in its own variable instead of one &amp;&amp; chain, so every
        /// field is validated and can show its error, not just the first field that fails.
        /// </summary>
        bool Validate()
        {
            var isOldPasswordValid = ValidateOldPassword(ValidationType.Basic);
            var isNewPasswordValid = ValidateNewPassword(ValidationType.Basic);
            var isConfirmNewPasswordValid = ValidateConfirmNewPassword(ValidationType.Basic);

            var isMatch = false;

            // If either value is null, the match check is skipped and isMatch stays false, so the
            // form fails. Example: new "abc" and confirm "abd" give isMatch false, set the
            // mismatch text on the confirmation field and make Validate return false.
            if (NewPassword.Value != null && ConfirmNewPassword.Value != null)
            {
                isMatch = NewPassword.Value.Equals(ConfirmNewPassword.Value);

                if (!isMatch)
                {
                    // This is assigned after the field's own rule check has run, so the mismatch
                    // text is what the field holds when validation completes.
                    ConfirmNewPassword.Error = ChangePasswordPage.Validation_ConfirmPassword_Mismatch;
                }
            }

            // Called once, after every field error including the mismatch has been set.
            TriggerValidationComplete();

            return isOldPasswordValid && isNewPasswordValid && isConfirmNewPasswordValid && isMatch;
        }

        bool ValidateOldPassword(ValidationType validationType)
        {
            return m_OldPassword.Validate(validationType);
        }

        bool ValidateNewPassword(ValidationType validationType)
        {
            return m_NewPassword.Validate(validationType);
        }

        bool ValidateConfirmNewPassword(ValidationType validationType)
        {
            return m_ConfirmNewPassword.Validate(validationType);
        }

        /// <summary>
        /// Nothing is sent unless Validate passes, and the request is started through
        /// BeginWorkAsync without being awaited here.
        /// </summary>
        void ChangePassword()
        {
            var isValid = Validate();

            if (isValid)
            {
                BeginWorkAsync(() => UpdatePasswordAsync()).ConfigureAwait(false);
            }
        }

        async System.Threading.Tasks.Task<bool> UpdatePasswordAsync()
        {
            try
            {
                // A null app state ends the method with no request and no popup.
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    var requestService = new RequestService();
                    // The URI joins the auth server base with the change-password path, the client
                    // timestamp is the current UTC time as a Unix timestamp, and the token comes
                    // from the app state.
                    var req = new ApiRequestData
                    {
                        Uri = $"{AppSettings.APIConfig.AuthServer}{AppSettings.APIConfig.ChangePassword}",
                        ClientTimeStamp = requestService.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                        DeviceId = "",
                        AuthToken = appState.Token
                    };

                    // Only the old and new password go to the server; the confirmation value is
                    // used only for the client-side match check.
                    var changePasswordData = new ChangePasswordData();
                    changePasswordData.Password = OldPassword.Value;
                    changePasswordData.NewPassword = NewPassword.Value;

                    var result = await requestService.PostDataAsync<ChangePasswordData, ServiceResponse>(req, changePasswordData);

                    // ErrorCode is inspected only when VerifyServiceResponse accepts the result.
                    // Zero counts as success, and any other code is tracked and shown with the
                    // server's detail and description.
                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.ChangePassword, ApiEndpoint.ChangePassword, false, result.ErrorCode, result.StatusCode);

                            await PopupMessage.ChangePasswordSuccess();
                            NavigationHelper.GoBackAsync(true);
                        }
                        else
                        {
                            AnalyticsServiceHelper.TrackApiError(PageType.ChangePassword, ApiEndpoint.ChangePassword, result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.ChangePassword, result.ErrorDetail, result.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout popup appears only while the view model is not disposed and its own
                // CancellationSource did not request cancellation. A null source counts as not
                // requested.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.ChangePassword);
                // An unexpected exception has no server codes, so int.MinValue fills both the
                // error code and the status code.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ChangePassword);
            }

            // Every path returns true, including the ones that went through a catch block.
            return true;
        }

        /// <summary>
        /// Supplies the single error code this screen passes to the base class's ignore list.
        /// </summary>
        public override List<int> IgnoreErrorCodes()
        {
            return new List<int> { 24071 };
        }
    }
}
