/*
 * Backs the eGift purchase page. It holds one ValidatableObject per form input and attaches their
 * rules, fills the sender fields from the user's profile, loads the card designs and checks promo
 * codes. The constructor creates the field wrappers, adds their rules through AddValidations, then
 * starts LoadDataAsync through BeginWorkAsync. The view's per-field commands check one input at a
 * time, while ConfirmAndPay runs Validate over all of them. Recipient fields are checked only when
 * ForSomeoneElse is set; otherwise their validators blank them and report success. A server error
 * in either async method shows a popup and navigates back to the previous page.
 */
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Every binding property wraps a private m_ field, and its setter raises OnPropertyChanged
    /// with its own name so the view rebinds when a whole wrapper instance is replaced.
    /// </summary>
    public class eGiftViewModel : BaseViewModel
    {
        #region Create eGift View Fields
        /// <summary>
        /// Created up front so the view can bind to a collection before LoadDataAsync runs;
        /// LoadDataAsync clears and refills this same instance rather than assigning a new one.
        /// </summary>
        private ObservableCollection<Card> m_eGiftCards = new ObservableCollection<Card>();
        #endregion
        #region Create eGift (Step 1) View Fields
        private ValidatableObject<string> m_OriginatingFirstName;
        private ValidatableObject<string> m_OriginatingLastName;
        private ValidatableObject<string> m_OriginatingEmail;
        private ValidatableObject<string> m_RecipientFirstName;
        private ValidatableObject<string> m_RecipientLastName;
        private ValidatableObject<string> m_RecipientEmail;
        private ValidatableObject<string> m_Message;
        private ValidatableObject<string> m_CardTemplate;
        /// <summary>
        /// Nullable so that an amount never entered stays null and can be told apart from zero; the
        /// required rule added in AddValidations checks it.
        /// </summary>
        private ValidatableObject<decimal?> m_GiftDollarValue;
        private ValidatableObject<string> m_PromoCode;
        /// <summary>
        /// The two consent flags get IsTrue rules in AddValidations, so leaving a box unticked
        /// fails Validate.
        /// </summary>
        private ValidatableObject<bool> m_TermsAndConditionsAgreed;
        private ValidatableObject<bool> m_RecipientConsentConfirmed;
        /// <summary>
        /// Holds the formatted discount text after a promo code is accepted; an empty or null value
        /// hides it through ShowAppliedDiscount.
        /// </summary>
        private string m_AppliedDiscount;

        /// <summary>
        /// When this is false, the three recipient validators wipe the recipient inputs and count
        /// them as valid, so a self-purchase is never blocked by empty recipient fields.
        /// </summary>
        private bool m_ForSomeoneElse;
        private string m_AmountPlaceHolder;
        #endregion

        #region Command Definitions
        #region eGift Page Commands
        //Promo Code Commands
        public ICommand ApplyPromoCodeCommand { get => new Command(ApplyPromoCode); }
        /// <summary>
        /// Each get of these command properties builds a new Command instance. The validate
        /// commands cast their command parameter to the ValidationType that is passed on to the
        /// matching Validate method.
        /// </summary>
        public ICommand ConfirmCommand { get => new Command(ConfirmAndPay); }
        public ICommand ValidateOriginatingFirstNameCommand { get => new Command<ValidationType>((arg) => ValidateOriginatingFirstName(arg)); }
        public ICommand ValidateOriginatingLastNameCommand { get => new Command<ValidationType>((arg) => ValidateOriginatingLastName(arg)); }
        public ICommand ValidateOriginatingEmailCommand { get => new Command<ValidationType>((arg) => ValidateOriginatingEmail(arg)); }
        public ICommand ValidateRecipientFirstNameCommand { get => new Command<ValidationType>((arg) => ValidateRecipientFirstName(arg)); }
        public ICommand ValidateRecipientLastNameCommand { get => new Command<ValidationType>((arg) => ValidateRecipientLastName(arg)); }
        public ICommand ValidateRecipientEmailCommand { get => new Command<ValidationType>((arg) => ValidateRecipientEmail(arg)); }
        /// <summary>
        /// Passes the raw command parameter through; TermsAndConditionsTapped matches it as a
        /// string key.
        /// </summary>
        public ICommand TermsAndConditionsTappedCommand { get => new Command((arg) => TermsAndConditionsTapped(arg)); }
        #endregion
        #endregion

        #region Constructors
        public eGiftViewModel()
        {
            // The wrappers must exist before AddValidations adds rules to them and before
            // LoadDataAsync writes profile values into them, so they are created first.
            m_CardTemplate = new ValidatableObject<string>();
            m_OriginatingFirstName = new ValidatableObject<string>();
            m_OriginatingLastName = new ValidatableObject<string>();
            m_OriginatingEmail = new ValidatableObject<string>();
            m_RecipientFirstName = new ValidatableObject<string>();
            m_RecipientLastName = new ValidatableObject<string>();
            m_RecipientEmail = new ValidatableObject<string>();
            m_Message = new ValidatableObject<string>();
            m_GiftDollarValue = new ValidatableObject<decimal?>();
            m_TermsAndConditionsAgreed = new ValidatableObject<bool>();
            m_RecipientConsentConfirmed = new ValidatableObject<bool>();
            m_PromoCode = new ValidatableObject<string>();
            // Fills the resource pattern with the currency symbol, so the amount box hint follows
            // the localised format.
            AmountPlaceHolder = string.Format(AppResources.eGiftPage.Amount_Placeholder, AppResources.Format.Currency_Symbol);

            // Rules are attached before loading starts, so any validation command run while data
            // is loading already has its rules in place.
            AddValidations();
            // Starts the profile and card loading through the base class helper; the constructor
            // does not wait for it to finish.
            BeginWorkAsync(LoadDataAsync);
        }
        #endregion

        #region Binding Properties
        #region eGift Card View Properties
        public ObservableCollection<Card> eGiftCards
        {
            get => m_eGiftCards;
            set
            {
                m_eGiftCards = value;
                OnPropertyChanged(nameof(eGiftCards));
            }
        }
        #endregion
        #region eGift (Step 1) View Properties
        public ValidatableObject<string> CardTemplate
        {
            get => m_CardTemplate;
            set
            {
                m_CardTemplate = value;
                OnPropertyChanged(nameof(CardTemplate));
            }
        }

        public ValidatableObject<decimal?> GiftDollarValue
        {
            get => m_GiftDollarValue;
            set
            {
                m_GiftDollarValue = value;
                OnPropertyChanged(nameof(GiftDollarValue));
            }
        }

        public ValidatableObject<string> OriginatingFirstName
        {
            get => m_OriginatingFirstName;
            set
            {
                m_OriginatingFirstName = value;
                OnPropertyChanged(nameof(OriginatingFirstName));
            }
        }

        public ValidatableObject<string> OriginatingLastName
        {
            get => m_OriginatingLastName;
            set
            {
                m_OriginatingLastName = value;
                OnPropertyChanged(nameof(OriginatingLastName));
            }
        }

        public ValidatableObject<string> OriginatingEmail
        {
            get => m_OriginatingEmail;
            set
            {
                m_OriginatingEmail = value;
                OnPropertyChanged(nameof(OriginatingEmail));
            }
        }

        public ValidatableObject<string> RecipientFirstName
        {
            get => m_RecipientFirstName;
            set
            {
                m_RecipientFirstName = value;
                OnPropertyChanged(nameof(RecipientFirstName));
            }
        }

        public ValidatableObject<string> RecipientLastName
        {
            get => m_RecipientLastName;
            set
            {
                m_RecipientLastName = value;
                OnPropertyChanged(nameof(RecipientLastName));
            }
        }

        public ValidatableObject<string> RecipientEmail
        {
            get => m_RecipientEmail;
            set
            {
                m_RecipientEmail = value;
                OnPropertyChanged(nameof(RecipientEmail));
            }
        }

        public ValidatableObject<string> Message
        {
            get => m_Message;
            set
            {
                m_Message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public ValidatableObject<string> PromoCode
        {
            get => m_PromoCode;
            set
            {
                m_PromoCode = value;
                OnPropertyChanged(nameof(PromoCode));
            }
        }

        public bool ForSomeoneElse
        {
            get => m_ForSomeoneElse;
            set
            {
                m_ForSomeoneElse = value;
                OnPropertyChanged(nameof(ForSomeoneElse));
            }
        }
         
        public ValidatableObject<bool> TermsAndConditionsAgreed
        {
            get => m_TermsAndConditionsAgreed;
            set
            {
                m_TermsAndConditionsAgreed = value;
                OnPropertyChanged(nameof(TermsAndConditionsAgreed));
            }
        }

        public ValidatableObject<bool> RecipientConsentConfirmed
        {
            get => m_RecipientConsentConfirmed;
            set
            {
                m_RecipientConsentConfirmed = value;
                OnPropertyChanged(nameof(RecipientConsentConfirmed));
            }
        }

        public string AppliedDiscount
        {
            get => m_AppliedDiscount;
            set
            {
                m_AppliedDiscount = value;
                OnPropertyChanged(nameof(AppliedDiscount));
                // ShowAppliedDiscount is computed from this field and has no setter, so its change
                // is raised here as well or the view would keep showing or hiding the discount
                // line by its old state.
                OnPropertyChanged(nameof(ShowAppliedDiscount));
            }
        }

        public bool ShowAppliedDiscount
        {
            // True for any non-empty text; null and an empty string both hide the discount.
            get { return !string.IsNullOrEmpty(m_AppliedDiscount); }
        }

        /// <summary>
        /// Set once in the constructor from the localised placeholder pattern.
        /// </summary>
        public string AmountPlaceHolder
        {
            get => m_AmountPlaceHolder;
            set
            {
                m_AmountPlaceHolder = value;
                OnPropertyChanged(nameof(AmountPlaceHolder));
            }
        }

        #endregion
        #endregion

        #region Events and General Methods
        /// <summary>
        /// Basic rules check that a value is present or that a flag is set, and Format rules check
        /// its shape. First names and emails get both kinds, while the last names, card template,
        /// amount and consent flags get Basic only. Which rules run depends on the ValidationType
        /// each caller passes to Validate.
        /// </summary>
        private void AddValidations()
        {
            m_CardTemplate.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_CardTemplate_Required,
                ValidationType = ValidationType.Basic,
            });

            m_OriginatingFirstName.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_OriginatingFirstName_Required,
                ValidationType = ValidationType.Basic,
            });

            m_OriginatingFirstName.Validations.Add(new IsValidGivenNameRule()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_OriginatingFirstName_Invalid,
                ValidationType = ValidationType.Format,
            });

            m_OriginatingLastName.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_OriginatingLastName_Required,
                ValidationType = ValidationType.Basic,
            });

            m_OriginatingEmail.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_OriginatingEmail_Required,
                ValidationType = ValidationType.Basic,
            });

            m_OriginatingEmail.Validations.Add(new IsValidEmailRule()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_OriginatingEmail_Invalid,
                ValidationType = ValidationType.Format,
            });

            m_RecipientFirstName.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipientFirstName_Required,
                ValidationType = ValidationType.Basic,
            });

            m_RecipientFirstName.Validations.Add(new IsValidGivenNameRule()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipienFirstName_Invalid,
                ValidationType = ValidationType.Format,
            });

            m_RecipientLastName.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipientLastName_Required,
                ValidationType = ValidationType.Basic,
            });

            m_RecipientEmail.Validations.Add(new IsNotNullOrEmptyRule<string>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipientEmail_Required,
                ValidationType = ValidationType.Basic,
            });

            m_RecipientEmail.Validations.Add(new IsValidEmailRule()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipientEmail_Invalid,
                ValidationType = ValidationType.Format,
            });

            m_GiftDollarValue.Validations.Add(new IsNotNullOrEmptyRule<decimal?>()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_GiftDollarValue_Required,
                ValidationType = ValidationType.Basic,
            });

            m_TermsAndConditionsAgreed.Validations.Add(new IsTrue()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_TermsAndCondition_Required,
                ValidationType = ValidationType.Basic,
            });

            m_RecipientConsentConfirmed.Validations.Add(new IsTrue()
            {
                ValidationMessage = AppResources.eGiftPage.Validation_RecipientsConsent_Required,
                ValidationType = ValidationType.Basic,
            });
        }

        /// <summary>
        /// The per-field Validate methods return the wrapper's own result. Validate and the view
        /// commands both call them, so a field checked on its own and during confirm uses the same
        /// rules.
        /// </summary>
        private bool ValidateCardTemplate(ValidationType validationType)
        {
            return m_CardTemplate.Validate(validationType);
        }

        private bool ValidateOriginatingFirstName(ValidationType validationType)
        {
            return m_OriginatingFirstName.Validate(validationType);
        }

        private bool ValidateOriginatingLastName(ValidationType validationType)
        {
            return m_OriginatingLastName.Validate(validationType);
        }

        private bool ValidateOriginatingEmail(ValidationType validationType)
        {
            return m_OriginatingEmail.Validate(validationType);
        }

        /// <summary>
        /// With ForSomeoneElse false, any typed recipient name is discarded and its error cleared,
        /// so text left over after unticking the option never shows an error. For example, entering
        /// "Ann", then clearing ForSomeoneElse and confirming sets Value to "" and IsValid to true,
        /// and the method returns true.
        /// </summary>
        private bool ValidateRecipientFirstName(ValidationType validationType)
        {
            var rtn = false;
            if (!ForSomeoneElse)
            {
                m_RecipientFirstName.Value = string.Empty;
                m_RecipientFirstName.Error = string.Empty;
                m_RecipientFirstName.IsValid = true;
                rtn = true;
            }
            else
            {
                rtn =  m_RecipientFirstName.Validate(validationType);
            }
            return rtn;
        }

        /// <summary>
        /// Same rule as the recipient first name: the field is blanked and passes when the gift is
        /// not for someone else, and otherwise only its Basic required rule can fail.
        /// </summary>
        private bool ValidateRecipientLastName(ValidationType validationType)
        {
            var rtn = false;
            if (!ForSomeoneElse)
            {
                m_RecipientLastName.Value = string.Empty;
                m_RecipientLastName.Error = string.Empty;
                m_RecipientLastName.IsValid = true;
                rtn = true;
            }
            else
            {
                rtn = m_RecipientLastName.Validate(validationType);
            }
            return rtn;
        }

        /// <summary>
        /// Same rule as the other recipient fields; with ForSomeoneElse set, both the required and
        /// the email format rules can fail.
        /// </summary>
        private bool ValidateRecipientEmail(ValidationType validationType)
        {
            var rtn = false;
            if (!ForSomeoneElse)
            {
                m_RecipientEmail.Value = string.Empty;
                m_RecipientEmail.Error = string.Empty;
                m_RecipientEmail.IsValid = true;
                rtn = true;
            }
            else
            {
                rtn = m_RecipientEmail.Validate(validationType);
            }
            return rtn;
        }

        private bool ValidateGiftDollar(ValidationType validationType)
        {
            return m_GiftDollarValue.Validate(validationType);
        }

        private bool ValidateTermsAndConditionsAgreed(ValidationType validationType)
        {
            return m_TermsAndConditionsAgreed.Validate(validationType);
        }

        private bool ValidateRecipientConsentConfirmed(ValidationType validationType)
        {
            return m_RecipientConsentConfirmed.Validate(validationType);
        }

        /// <summary>
        /// Collects each result into a list instead of chaining them with &amp;&amp;, so every
        /// field is validated and shows its error even after an earlier one fails. Otherwise, an
        /// empty card template would stop the check and leave an invalid email unflagged.
        /// </summary>
        private bool Validate()
        {
            var validations = new List<bool>();
            validations.Add(ValidateCardTemplate(ValidationType.Basic));
            // The first name and email fields ask for Basic and Format together because they are
            // the only inputs with a Format rule.
            validations.Add(ValidateOriginatingFirstName(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateOriginatingLastName(ValidationType.Basic));
            validations.Add(ValidateOriginatingEmail(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateRecipientFirstName(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateRecipientLastName(ValidationType.Basic));
            validations.Add(ValidateRecipientEmail(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateGiftDollar(ValidationType.Basic));
            validations.Add(ValidateTermsAndConditionsAgreed(ValidationType.Basic));
            validations.Add(ValidateRecipientConsentConfirmed(ValidationType.Basic));

            // True only when none of the ten results is false; one failed field makes the whole
            // form invalid.
            return !validations.Any(x => x == false);
        }

        /// <summary>
        /// Loads the profile first, then the card metadata, using the token from
        /// VerifyValidAppState. When that state is null, nothing is requested and the method simply
        /// returns. Every path returns true, so the return value carries no success information;
        /// failures are reported through popups and navigation instead.
        /// </summary>
        public async Task<bool> LoadDataAsync()
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    // The profile call runs first; its ErrorCode decides whether the card metadata
                    // is requested at all.
                    var getProfileResult = await request.GetBaseProfileAsync(appState.Token);

                    if (getProfileResult.ErrorCode == 0)
                    {
                        // The API call is tracked with a flag saying whether data came back,
                        // because ErrorCode 0 can still arrive with null Data.
                        AnalyticsServiceHelper.TrackApiCall(PageType.eGift, ApiEndpoint.GetProfile, getProfileResult.Data != null, getProfileResult.ErrorCode, getProfileResult.StatusCode);

                        // With null Data the sender fields keep whatever they held, and loading
                        // carries on to the card metadata.
                        if (getProfileResult.Data != null)
                        {
                            // Writes through Value on the existing wrappers, so the bound inputs
                            // update without replacing the ValidatableObject instances.
                            OriginatingFirstName.Value = getProfileResult.Data.FirstName;
                            OriginatingLastName.Value = getProfileResult.Data.LastName;
                            OriginatingEmail.Value = getProfileResult.Data.Email;
                        }
                    }
                    else
                    {
                        // Busy state is cleared before the error popup is awaited, so the page is
                        // not left busy behind the dialog.
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(PageType.eGift, ApiEndpoint.GetProfile, getProfileResult.ErrorCode, getProfileResult.StatusCode);
                        await PopupMessage.Error(getProfileResult.ErrorCode, (int)getProfileResult.StatusCode, PageType.eGift, getProfileResult.ErrorDetail, getProfileResult.ErrorDescription);
                        await BackPreviousPageAsync();
                        // Returns early after leaving the page, so the metadata request below is
                        // skipped.
                        return true;
                    }

                    // The card designs are requested after the profile step, once that step
                    // returned no error.
                    var getMetaDataResult = await request.GetEGiftMetadata(appState.Token);

                    if (getMetaDataResult.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.eGift, ApiEndpoint.GetEGift, getMetaDataResult.Data != null, getMetaDataResult.ErrorCode, getMetaDataResult.StatusCode);
                        // Null-propagation gives a null count when any level of the response is
                        // missing; the lifted comparison null > 0 is false, so no card is added in
                        // that case.
                        var cardCount = getMetaDataResult.Data?.GiftCards?.Cards?.Count;
                        // The collection is bound to the view, so it is cleared and refilled
                        // through the main thread dispatcher rather than on the thread that
                        // finished the request.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Clearing first means a repeated load replaces the card list instead
                            // of appending a second copy of the designs.
                            if (eGiftCards?.Count > 0)
                            {
                                eGiftCards.Clear();
                            }
                            if (cardCount > 0)
                            {
                                foreach (var card in getMetaDataResult.Data.GiftCards.Cards)
                                {
                                    // Each card is added in its own queued main-thread call, made
                                    // after the clear has already run, so cards appear in response
                                    // order.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        eGiftCards.Add(card);
                                    });
                                }
                            }
                        });
                    }
                    else
                    {                        
                        // Failure of the metadata call follows the same pattern as the profile
                        // failure: clear busy state, track the error, show the popup and go back.
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(PageType.eGift, ApiEndpoint.GetEGift, getMetaDataResult.ErrorCode, getMetaDataResult.StatusCode);
                        await PopupMessage.Error(getMetaDataResult.ErrorCode, (int)getMetaDataResult.StatusCode, PageType.eGift, getMetaDataResult.ErrorDetail, getMetaDataResult.ErrorDescription);
                        await BackPreviousPageAsync();
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                //Exception thrown when canceling
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    // The timeout popup appears only when the view model is still alive and this
                    // view model's own CancellationSource did not ask for cancellation, so leaving
                    // the page quietly ends the load.
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException ex)
            {
                // A connectivity failure shows a connection message and, unlike the general error
                // path, stays on the page.
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                // Any other exception is tracked, reported with Int32.MinValue as both codes, and
                // followed by navigation back.
                AppCenterHelper.TrackException(ex, PageType.eGift);
                await PopupMessage.Error(Int32.MinValue, Int32.MinValue, PageType.eGift, null, null);
                await BackPreviousPageAsync();
            }
            return true;
        }
        #endregion

        #region Create eGift Methods
        /// <summary>
        /// An empty code resets the promo state at once without a server call; otherwise the check
        /// runs in the background through BeginWorkAsync.
        /// </summary>
        private void ApplyPromoCode()
        {
            if (!string.IsNullOrEmpty(PromoCode.Value))
            {
                BeginWorkAsync(ApplyPromoCodeAsync);
            }
            else
            {
                // Clearing the code also removes any earlier discount text and error, so the form
                // returns to its state before a code was entered.
                AppliedDiscount = string.Empty;
                PromoCode.Error = string.Empty;
                PromoCode.IsValid = true;
            }
        }

        /// <summary>
        /// Checks PromoCode.Value against the server and sets the code's validity, its error text
        /// and AppliedDiscount from the reply. Request errors use the same popup and
        /// back-navigation handling as LoadDataAsync, and the result is always true.
        /// </summary>
        private async Task<bool> ApplyPromoCodeAsync()
        {
            var request = new Request();

            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    // Reads PromoCode.Value at the moment the request is sent; ApplyPromoCode has
                    // already ruled out an empty code.
                    var result = await request.ValidatePromoCode(appState.Token, PromoCode.Value);
                    if (result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.eGift, ApiEndpoint.ValidatePromoCode, result.Data != null, result.ErrorCode, result.StatusCode);
                        // A reply with no data, or with a percentage of exactly 0, counts as an
                        // invalid code, so a zero-percent promotion is rejected.
                        if (result.Data != null && result.Data?.Percentage != default(decimal))
                        {
                            PromoCode.IsValid = true;
                            // The format "0.##" drops trailing zeros and keeps at most two
                            // decimals: 10.00 gives "10", 12.5 gives "12.5" and 33.333 gives
                            // "33.33", which then fills the AppliedDiscount resource pattern.
                            AppliedDiscount = string.Format(AppResources.eGiftPage.AppliedDiscount, string.Format("{0:0.##}", result.Data?.Percentage));
                            PromoCode.Error = string.Empty;
                        }
                        else
                        {
                            // A rejected code marks the field invalid and clears any discount
                            // shown for an earlier code, so an old discount cannot stay next to a
                            // bad code.
                            PromoCode.IsValid = false;
                            PromoCode.Error = AppResources.eGiftPage.Validation_PromoCode_Invalid;
                            AppliedDiscount = string.Empty;
                        }
                    }
                    else
                    {                        
                        // A server error while checking the code leaves the whole page, not just
                        // the promo field, after the popup is closed.
                        NotBusy();
                        AnalyticsServiceHelper.TrackApiError(PageType.eGift, ApiEndpoint.ValidatePromoCode, result.ErrorCode, result.StatusCode);
                        await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.eGift, result.ErrorDetail, result.ErrorDescription);
                        await BackPreviousPageAsync();
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                //Exception thrown when canceling
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    await PopupMessage.ConnectionTimeout();
                }
            }
            catch (ConnectivityException ex)
            {
                PopupMessage.ConnectionError();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.eGift);
                await PopupMessage.Error(Int32.MinValue, Int32.MinValue, PageType.eGift, null, null);
                await BackPreviousPageAsync();
            }

            return true;
        }

        /// <summary>
        /// Runs Validate over every field, so each input's error state is refreshed when the user
        /// confirms.
        /// </summary>
        private void ConfirmAndPay()
        {
            if (Validate())
            {
            }
        }
        #endregion

        /// <summary>
        /// A null parameter or an unknown key does nothing; only the "eGiftTermsAndConditions" key
        /// opens the terms page.
        /// </summary>
        private void TermsAndConditionsTapped(object commandParameter)
        {
            if (commandParameter != null)
            {
                // The parameter is compared through ToString, so any object whose string form
                // equals the key also matches.
                switch (commandParameter.ToString())
                {
                    case "eGiftTermsAndConditions":
                        NavigationHelper.GoTo(PageType.TermsAndConditions);
                        break;
                }
            }
        }
    }
}
