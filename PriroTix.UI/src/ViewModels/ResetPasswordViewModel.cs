using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// View model for setting a new password after a reset request; the request RSN given at
    /// construction is sent with the new password.
    /// </summary>
    public class ResetPasswordViewModel : BaseLoginViewModel
    {
        #region Fields

        private ValidatableObject<string> m_NewPassword;
        private ValidatableObject<string> m_ConfirmNewPassword;
        private string m_RequestRSN;
        private bool m_PasswordRequirementsValid;

        #endregion

        #region Commands

        /// <summary>
        /// Gets the validate new password command for updating new password value
        /// against all its validation rules
        /// </summary>
        public ICommand ValidateNewPasswordCommand
        {
            get
            {
                // A new command instance is built on every read of the property, so bindings that
                // read it twice get different objects.
                return new Command<ValidationType>(
                    (ValidationType arg) => ValidateNewPassword(arg));
            }
        }

        /// <summary>
        /// Gets the validate confirm new password command for updating confirm new password value
        /// against all its validation rules
        /// </summary>
        public ICommand ValidateConfirmNewPasswordCommand
        {
            get
            {
                return new Command<ValidationType>(
                    (ValidationType arg) => ValidateConfirmNewPassword(arg));
            }
        }

        /// <summary>
        /// Gets the reset password command which triggers reset password for user
        /// </summary>
        public ICommand UpdateCommand
        {
            get
            {
                return new Command(ResetPassword);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor which initializes all fields and validations
        /// </summary>
        /// <param name="requestRSN">Request rsn for reset password</param>
        public ResetPasswordViewModel(string requestRSN)
        {
            // Any failure while setting up fields is only tracked, so the view model can exist
            // with null password fields; ResetPasswordAsync reads the value with a
            // null-conditional for that case.
            try
            {
                m_NewPassword = new ValidatableObject<string>();
                m_ConfirmNewPassword = new ValidatableObject<string>();

                m_RequestRSN = requestRSN;

                AddValidations();
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackException(e, PageType.Reorder);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the new password.
        /// </summary>
        public ValidatableObject<string> NewPassword
        {
            get => m_NewPassword;
            set
            {
                m_NewPassword = value;
                OnPropertyChanged(nameof(NewPassword));
            }
        }

        /// <summary>
        /// Gets or sets the confirm new password.
        /// </summary>
        public ValidatableObject<string> ConfirmNewPassword
        {
            get => m_ConfirmNewPassword;
            set
            {
                m_ConfirmNewPassword = value;
                OnPropertyChanged(nameof(ConfirmNewPassword));
            }
        }

        /// <summary>
        /// Gets or sets the password requirements are valid
        /// </summary>
        public bool PasswordRequirementsValid
        {
            get => m_PasswordRequirementsValid;
            set
            {
                m_PasswordRequirementsValid = value;
                OnPropertyChanged(nameof(PasswordRequirementsValid));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method which adds validations to fields of this view model
        /// </summary>
        private void AddValidations()
        {
            // Only the new password has a rule; the confirm field has none added here, so its
            // Validate reflects whatever rules are added elsewhere.
            m_NewPassword.Validations.Add(new IsNotNullOrEmptyRule<string> 
                { 
                    ValidationMessage = ResetPasswordPage.Validation_NewPassword_Required, 
                    ValidationType = ValidationType.Basic 
                });
        }

        /// <summary>
        /// Method which validates the new password
        /// </summary>
        /// <returns>The result of validation, true if valid, else false</returns>
        private bool Validate()
        {
            // Only the new password decides whether the reset is sent; the confirm field is not
            // checked in this path.
            var val = ValidateNewPassword(ValidationType.Basic);

            // Raised even when validation fails, so the view can refresh all error displays.
            TriggerValidationComplete();

            return val;
        }

        /// <summary>
        /// Method which validates new password
        /// </summary>
        /// <param name="validationType">Type of validation to process for the field</param>
        /// <returns>The result of validation, true if valid, else false</returns>
        private bool ValidateNewPassword(ValidationType validationType)
        {
            // The basic rules run first; the requirements error is set only when they pass, so an
            // empty field shows the required message rather than the requirements one.
            var newPassValid = m_NewPassword.Validate(validationType);

            if (newPassValid)
            {
                // PasswordRequirementsValid is set from outside this class and is false by
                // default, so a non-empty password fails until something sets it to true.
                if (!PasswordRequirementsValid)
                {
                    m_NewPassword.Error = ResetPasswordPage.Validation_Password_Requirements;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Method which validates confirm new password
        /// </summary>
        /// <param name="validationType">Type of validation to process for the field</param>
        /// <returns>The result of validation, true if valid, else false</returns>
        private bool ValidateConfirmNewPassword(ValidationType validationType)
        {
            return m_ConfirmNewPassword.Validate(validationType);
        }

        /// <summary>
        /// Method which validates the input and starts the password reset if valid
        /// </summary>
        private void ResetPassword(object obj)
        {
            var validated = Validate();

            if (validated)
            {
                // Not awaited; the command returns at once and BeginWorkAsync runs the request.
                BeginWorkAsync(ResetPasswordAsync).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Method which makes http request with data to reset user's password
        /// </summary>
        private async Task<bool> ResetPasswordAsync()
        {
            try
            {
                var request = new Request();
                var resetPasswordData = new ResetPasswordData
                {
                    NewPassword = m_NewPassword?.Value,
                    RequestRSN = m_RequestRSN
                };

                var result = await request.ResetPasswordAsync(resetPasswordData, CancellationSource?.Token);

                // When VerifyServiceResponse returns false, nothing further is shown here.
                if (await VerifyServiceResponse(result))
                {
                    // An error code of 0 means success; any other code goes to the error popup
                    // with the service's detail and description.
                    if (result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.ResetPassword, ApiEndpoint.ResetPassword, true, result.ErrorCode, result.StatusCode);

                        await PopupMessage.ResetPasswordSuccess();

                        // Busy state is cleared before navigating away so the next page does not
                        // inherit it.
                        NotBusy();

                        NavigationHelper.ReturnFromResetPassword(true);
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.ResetPassword, ApiEndpoint.ResetPassword, result.ErrorCode, result.StatusCode);

                        await PopupMessage.Error(result.ErrorCode,
                                                 (int)result.StatusCode,
                                                 PageType.ResetPassword,
                                                 result.ErrorDetail,
                                                 result.ErrorDescription);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation the view model asked for itself, or one arriving after disposal,
                // is silent; only other cancellations, such as a timeout, show the timeout popup.
                if (!IsDisposed && CancellationSource?.IsCancellationRequested != true)
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                await PopupMessage.ConnectionError();
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackException(e, PageType.ResetPassword);

                // int.MinValue for both codes marks an error that came from no service response.
                await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ResetPassword, null, null);
            }

            // Always true, whatever the outcome; errors are reported through popups, not the
            // return value.
            return true;
        }

        #endregion
    }
}
