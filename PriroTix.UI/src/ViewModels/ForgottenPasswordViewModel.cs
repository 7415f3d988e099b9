/*
 * Drives a forgotten-password screen whose view binds to Email, the status properties and two
 * commands. ForgottenPasswordCommand validates the email and, if it is valid and no request is
 * running, starts ForgottenPasswordAsync through BeginWorkAsync. That call posts the address and
 * then shows either a success message or an error popup. After a success, m_ShouldGoToLoginNext is
 * set and the button text changes, so the next press of the same command navigates back instead of
 * sending again. IsEnabled is cleared while the request runs and set again afterwards.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
	public class ForgottenPasswordViewModel : BaseViewModel
	{
		private ValidatableObject<string> m_Email;
		private string m_ErrorMessage;
		private bool m_IsValid;
		private bool m_IsEnabled;
		private string m_SuccessMessage;
		private bool m_ShowSuccess;
		private string m_ButtonText;
		/// <summary>
		/// Set only after a successful request; from then on ForgotPassword navigates back instead
		/// of submitting.
		/// </summary>
		private bool m_ShouldGoToLoginNext;

		/// <summary>
		/// Both getters build a new Command on every access. ValidateEmailCommand passes the view's
		/// ValidationType straight through to m_Email.Validate.
		/// </summary>
		public ICommand ValidateEmailCommand => new Command<ValidationType>((arg) => ValidateEmail(arg));
		public ICommand ForgottenPasswordCommand => new Command(() => ForgotPassword());

		public ForgottenPasswordViewModel()
		{
			IsEnabled = true;
			m_Email = new ValidatableObject<string>();
			ShowSuccess = false;
			ButtonText = AppResources.ForgottenPassword.Continue;
			m_ShouldGoToLoginNext = false;

			AddValidations();
		}

		public ValidatableObject<string> Email
		{
			get => m_Email;
			set
			{
				m_Email = value;
				OnPropertyChanged(nameof(Email));
			}
		}

		public string ErrorMessage
		{
			get => m_ErrorMessage;
			set
			{
				m_ErrorMessage = value;
				OnPropertyChanged(nameof(ErrorMessage));
			}
		}

		public bool IsValid
		{
			get => m_IsValid;
			set
			{
				m_IsValid = value;
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public bool IsEnabled
		{
			get => m_IsEnabled;
			set
			{
				m_IsEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		public bool ShowSuccess
		{
			get => m_ShowSuccess;
			set
			{
				m_ShowSuccess = value;
				OnPropertyChanged(nameof(ShowSuccess));
			}
		}

		public string SuccessMessage
		{
			get => m_SuccessMessage;
			set
			{
				m_SuccessMessage = value;
				OnPropertyChanged(nameof(SuccessMessage));
			}
		}

		public string ButtonText
		{
			get => m_ButtonText;
			set
			{
				m_ButtonText = value;
				OnPropertyChanged(nameof(ButtonText));
			}
		}

		/// <summary>
		/// Always returns true; the outcome reaches the user only through the bound properties and
		/// the popups.
		/// </summary>
		private async Task<bool> ForgottenPasswordAsync()
		{
			var request = new Request();
			try
			{
				IsEnabled = false;
                DataResponse<Models.OAuthTokenResponse> postResult = await request.ForgotPasswordAsync(Email?.Value, CancellationSource?.Token);

                // An ErrorCode of zero is the only case treated as success; every other code goes
                // to the error popup with the server's detail and description.
                if (postResult.ErrorCode == 0)
				{
					AnalyticsServiceHelper.TrackApiCall(PageType.ForgottenPassword, ApiEndpoint.ForgottenPassword, false, postResult.ErrorCode, postResult.StatusCode);

					SuccessMessage = string.Format(AppResources.ForgottenPassword.PasswordChangeRequestSent, Email?.Value);
					ShowSuccess = true;

					ButtonText = AppResources.ForgottenPassword.Login;
					m_ShouldGoToLoginNext = true;
				}
				else
				{
					AnalyticsServiceHelper.TrackApiError(PageType.ForgottenPassword, ApiEndpoint.ForgottenPassword, postResult.ErrorCode, postResult.StatusCode);

					await PopupMessage.Error(postResult.ErrorCode, (int)postResult.StatusCode, PageType.ForgottenPassword, postResult.ErrorDetail, postResult.ErrorDescription);
				}
			}
			catch (OperationCanceledException)
			{
				// A cancellation while the view model is not disposed and its own source has not
				// been cancelled is reported as a connection error. Cancellation caused by
				// disposal or by an explicit cancel stays silent.
				if (IsDisposed == false && (CancellationSource?.IsCancellationRequested ?? false) == false)
				{
					await PopupMessage.ConnectionError();
				}
			}
			catch (ConnectivityException)
			{
				await PopupMessage.ConnectionError();
			}
			catch (Exception ex)
			{
				AppCenterHelper.TrackException(ex, PageType.ForgottenPassword);
				await PopupMessage.Error(int.MinValue, int.MinValue, PageType.ForgottenPassword, null, null);
			}

			// Reached after a success and after each caught exception, so the button is enabled
			// again whatever the outcome.
			IsEnabled = true;
			return true;
		}

		private bool ValidateEmail(ValidationType validationType)
		{
			return m_Email.Validate(validationType);
		}

		private void ForgotPassword()
		{
			// Submitting needs both that no request is in flight, checked through IsBusy, and that
			// every email rule passes.
			if (m_ShouldGoToLoginNext == false)
            {
                if (IsBusy == false)
                {
                    if (Validate())
                    {
                        IsBusy = true;
                        BeginWorkAsync(ForgottenPasswordAsync).ConfigureAwait(false);
                    }
                }
            }
			else
			{
				NavigationHelper.GoBack(true);
			}
		}

		/// <summary>
		/// Each rule is tagged with a ValidationType, which ValidateEmail passes to
		/// m_Email.Validate; Validate uses All before a request is sent.
		/// </summary>
		private void AddValidations()
		{
			m_Email.Validations.Add(new IsNotNullOrEmptyRule<string>() { ValidationMessage = AppResources.ForgottenPassword.ValidationMessage_EmailRequired, ValidationType = ValidationType.Basic });
			m_Email.Validations.Add(new IsValidEmailRule() { ValidationMessage = AppResources.ForgottenPassword.Validation_Email_Invalid, ValidationType = ValidationType.Format });
		}

		private bool Validate()
		{
			return ValidateEmail(ValidationType.All);
		}
	}
}
