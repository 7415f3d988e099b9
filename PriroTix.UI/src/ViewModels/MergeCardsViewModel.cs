/*
 * Drives a screen that merges another card into the profile held in app state. The constructor
 * attaches not-empty rules to the new card number and the access code, then starts work that loads
 * the current card number. MergeCardsCommand validates both fields and, only if both pass, starts
 * MergeCardsAsync. That method sends the profile id, new number and access code, and on a zero
 * error code swaps the before-merge view for the after-merge view. Failures end the busy state and
 * show a popup that matches the kind of error.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Validations;
using PriroTix.UI.Services;

namespace PriroTix.UI.ViewModels
{
    public class MergeCardsViewModel : BaseViewModel
    {
        private bool m_ShowInfo;
        private string m_NornenorNumber;
        private ValidatableObject<string> m_NewNornenorNumber;
        private ValidatableObject<string> m_AccessCode;
        private bool m_ShowBeforeMerge;
        private bool m_ShowAfterMerge;

        public ICommand MergeCardsCommand { get { return new Command(MergeCards); } }

        public ICommand ValidateAccessCodeCommand { get { return new Command(ValidateAccessCode); } }

        public ICommand ValidateNewCardNumberCommand { get { return new Command(ValidateNewCardNumber); } }

        public MergeCardsViewModel()
        {
            // Starts on the before-merge view; only a successful merge flips these two flags.
            ShowBeforeMerge = true;
            ShowAfterMerge = false;
            // The validatable fields must exist before AddValidations attaches rules to them, so
            // this order is required.
            NewNornenorNumber = new ValidatableObject<string>();
            AccessCode = new ValidatableObject<string>();
            AddValidations();
            BeginWorkAsync(GetNornenorNumber);
        }

        public bool ShowInfo
        {
            get
            {
                return m_ShowInfo;
            }
            set
            {
                m_ShowInfo = value;
                OnPropertyChanged(nameof(ShowInfo));
            }
        }

        public string NornenorNumber
        {
            get
            {
                return m_NornenorNumber;
            }
            set
            {
                m_NornenorNumber = value;
                OnPropertyChanged(nameof(NornenorNumber));
            }
        }

        public ValidatableObject<string> NewNornenorNumber
        {
            get
            {
                return m_NewNornenorNumber;
            }
            set
            {
                m_NewNornenorNumber = value;
                OnPropertyChanged(nameof(NewNornenorNumber));
            }
        }

        public ValidatableObject<string> AccessCode
        {
            get
            {
                return m_AccessCode;
            }
            set
            {
                m_AccessCode = value;
                OnPropertyChanged(nameof(AccessCode));
            }
        }

        public bool ShowBeforeMerge
        {
            get
            {
                return m_ShowBeforeMerge;
            }
            set
            {
                m_ShowBeforeMerge = value;
                OnPropertyChanged(nameof(ShowBeforeMerge));
            }
        }

        public bool ShowAfterMerge
        {
            get
            {
                return m_ShowAfterMerge;
            }
            set
            {
                m_ShowAfterMerge = value;
                OnPropertyChanged(nameof(ShowAfterMerge));
            }
        }

        private void AddValidations()
        {
            // Each field gets a single not-null-or-empty rule that carries its own required-field
            // message.
            NewNornenorNumber.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = MergeCardsPage.Validation_NornenorNumber_Required,
                ValidationType = ValidationType.Basic
            });

            AccessCode.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = MergeCardsPage.Validation_AccessCode_Required,
                ValidationType = ValidationType.Basic,
            });
        }

        private bool ValidateCardNumber(ValidationType validationType)
        {
            return NewNornenorNumber.Validate(validationType);
        }

        private bool ValidateAccessCode(ValidationType validationType)
        {
            return AccessCode.Validate(validationType);
        }

        private bool Validate()
        {
            // Both validators run before the results are combined, so each field is checked even
            // when the other fails; with a short-circuit &&, an empty card number would leave the
            // access code unchecked.
            var validationResults = new List<bool>();
            validationResults.Add(ValidateCardNumber(ValidationType.Basic));
            validationResults.Add(ValidateAccessCode(ValidationType.Basic));

            // True only when no result is false, which means both fields passed.
            return !validationResults.Any(x => !x);
        }

        private void MergeCards(object obj)
        {
            // Invalid input starts no work and sends no request.
            if (Validate())
            {
                BeginWorkAsync(MergeCardsAsync);
            }
        }

        private async Task<bool> GetNornenorNumber()
        {
            try
            {
                // A null app state leaves NornenorNumber unset, and the method still returns true.
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    NornenorNumber = appState.CardNumber;
                }
                return true;
            }
            catch
            {
                // Any exception ends the busy state, shows an error popup and then navigates back;
                // the method still returns true.
                NotBusy();
                await PopupMessage.Error(PageType.LostOrStolenCard);
                await BackPreviousPageAsync();
            }
            return true;
        }

        private async Task<bool> MergeCardsAsync()
        {
            var request = new Request();
            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    // The request pairs the profile id from app state with the entered new card
                    // number and access code.
                    var data = new MergeCardData(){
                        ProfileID = appState.ProfileID,
                        CardNumber = NewNornenorNumber.Value,
                        AccessCode = AccessCode.Value
                    };
                    var result = await request.MergeNornenor(appState.Token, data, CancellationSource.Token);
                    // When VerifyServiceResponse returns false, nothing more happens in this
                    // method.
                    if (await VerifyServiceResponse(result))
                    {
                        // A zero error code counts as success: the call is tracked as a non-error
                        // API call and the view switches to the after-merge state.
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.MergeCards, ApiEndpoint.MergeCards, false, result.ErrorCode, result.StatusCode);
                            ShowBeforeMerge = false;
                            ShowAfterMerge = true;
                        }
                        else
                        {
                            // A non-zero code ends the busy state, is tracked as an API error and
                            // is shown with the service's error detail and description.
                            NotBusy();
                            AnalyticsServiceHelper.TrackApiError(PageType.MergeCards, ApiEndpoint.MergeCards, result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.LostOrStolenCard, result.ErrorDetail, result.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // A cancellation is reported as a timeout only while the view model is not
                // disposed and its own CancellationSource did not request it; cancelling through
                // that source, or after disposal, ends silently.
                if (!IsDisposed && (CancellationSource == null || !CancellationSource.IsCancellationRequested))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException)
            {
                // Connectivity failures show the connection-error popup and are not sent to
                // exception tracking.
                NotBusy();
                await PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Any other exception is sent to AppCenter before the generic merge error popup.
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.LostOrStolenCard);
                await PopupMessage.Error(PageType.MergeCards);
            }
            return true;
        }

        /// <summary>
        /// Bound by ValidateAccessCodeCommand: of the two ValidateAccessCode overloads, only this
        /// void one matches Command's Action&lt;object&gt;, so it wraps the bool-returning one for
        /// per-field validation.
        /// </summary>
        void ValidateAccessCode(object obj)
        {
            ValidateAccessCode(ValidationType.Basic);
        }

        /// <summary>
        /// Per-field check for the new card number; the bool result is not used here.
        /// </summary>
        void ValidateNewCardNumber(object obj)
        {
            ValidateCardNumber(ValidationType.Basic);
        }
    }
}
