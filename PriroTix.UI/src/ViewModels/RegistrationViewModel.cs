/*
 * Drives a four-page sign-up flow: each page's continue button sends its step number to Continue,
 * which validates only that page's fields and moves to the next registration page, passing this
 * same view model along. Field values and their errors therefore live in one shared instance
 * across all four pages. The fourth step sends everything in one register-and-join request.
 * Success stores the returned session in application state and navigates away. Known server error
 * codes put the message on the matching field and step back to the page that holds it. A submit
 * lock keeps a second request from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class RegistrationViewModel : BaseProfileViewModel, ICancelTask
    {
        #region Fields

        /// <summary>
        /// Checked for non-emptiness by its rule, while the password strength check comes
        /// separately through PasswordRequirementsValid.
        /// </summary>
        ValidatableObject<string> m_Password;
        /// <summary>
        /// Resolved once in the constructor. Its IDD feeds the phone length check in step 2, and
        /// its Name is sent as the country in the request.
        /// </summary>
        Country m_Country;

        ValidatableObject<bool> m_AcceptTermsAndConditions;
        bool m_SendPromotionsAndOffers;
        bool m_ShowTermsAndConditionsError;

        /// <summary>
        /// When true, the hello and keep-updated labels use their checkout texts, and a successful
        /// registration goes to m_ContinueTo instead of Home.
        /// </summary>
        private bool m_FromCheckout = false;

        private bool m_PasswordRequirementsValid;

        /// <summary>
        /// Set when a step-4 submit starts. It is cleared when validation fails or when the request
        /// ends in an error, so double taps cannot send two registrations.
        /// </summary>
        private bool m_SubmitLock = false;

        /// <summary>
        /// Filled from a successful response and then copied into the application state.
        /// </summary>
        private string m_Token;
        private DateTime? m_TokenExpiry;
        private string m_ProfileId;

        /// <summary>
        /// Target page after a checkout registration. The one-argument constructor leaves it at its
        /// default value.
        /// </summary>
        PageType m_ContinueTo;

        /// <summary>
        /// Matches the four step numbers handled by Continue. It is the denominator shown in Title.
        /// </summary>
        private double m_TotalProgressSteps = 4;
        private double m_CurrentStep = 0;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds every validatable field and attaches its rules. Without AddValidations, every
        /// Validate call below would have no rules to check.
        /// </summary>
        public RegistrationViewModel(bool fromCheckout = false)
        {
            m_FromCheckout = fromCheckout;

            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();
            m_PhoneNumber = new ValidatableObject<string>();
            m_Email = new ValidatableObject<string>();
            m_Password = new ValidatableObject<string>();
            m_AcceptTermsAndConditions = new ValidatableObject<bool>();
            m_BirthDay = new ValidatableObject<string>();
            m_BirthMonth = new ValidatableObject<string>();
            m_BirthYear = new ValidatableObject<string>();
            m_DateOfBirth = new ValidatableObject<DateTime>();

            m_Country = GetCountry();

            AddValidations();
        }

        /// <summary>
        /// Same setup as the other constructor, but it also records where a checkout registration
        /// should continue to.
        /// </summary>
        public RegistrationViewModel(bool fromCheckout, PageType continueTo)
        {
            m_FromCheckout = fromCheckout;
            m_ContinueTo = continueTo;

            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();
            m_PhoneNumber = new ValidatableObject<string>();
            m_Email = new ValidatableObject<string>();
            m_Password = new ValidatableObject<string>();
            m_AcceptTermsAndConditions = new ValidatableObject<bool>();
            m_BirthDay = new ValidatableObject<string>();
            m_BirthMonth = new ValidatableObject<string>();
            m_BirthYear = new ValidatableObject<string>();
            m_DateOfBirth = new ValidatableObject<DateTime>();

            m_Country = GetCountry();

            AddValidations();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read returns a new Command that wraps Continue. The bound command parameter is the
        /// step number as a string.
        /// </summary>
        public ICommand ContinueCommand => new Command(Continue);
        /// <summary>
        /// The command parameter names the element that asks for focus or scrolling, such as
        /// "Telephone" or "ScrollDown".
        /// </summary>
        public ICommand ContinueToCommand => new Command<string>(ContinueTo);

        #endregion

        #region Events
        /// <summary>
        /// Raised on the main thread when ContinueTo receives "Telephone". The page decides what to
        /// do with it.
        /// </summary>
        public event EventHandler ContinueToEmailAddressField;
        public event EventHandler ContinueToScrollDown;
        #endregion

        #region Properties

        public double TotalProgressSteps { get => m_TotalProgressSteps; }
        /// <summary>
        /// Setting the step also raises a change for Title, because Title is computed from this
        /// value.
        /// </summary>
        public double CurrentStep
        {
            set
            {
                m_CurrentStep = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Title));
            }
            get => m_CurrentStep;
        }

        /// <summary>
        /// Formats the progress text from the resource pattern. For example, step 2 of 4 fills the
        /// pattern with 2 and 4.
        /// </summary>
        public string Title { get => string.Format(AppResources.RegisterPage.ProgressSteps, CurrentStep, TotalProgressSteps); }
        /// <summary>
        /// Outside checkout, the given name is put into the text. The label is not notified again
        /// when the name changes.
        /// </summary>
        public string KeepUpdatedLabel { get => m_FromCheckout ? AppResources.RegisterPage.KeepUpdatedStatus : string.Format(AppResources.RegisterPage.KeepUpdated, Firstname?.Value); }
        public string HelloLabel { get => m_FromCheckout ? AppResources.RegisterPage.Hello_Checkout : string.Format(AppResources.RegisterPage.Hello); }

        /// <summary>
        /// Set from outside this class, for example by a password strength indicator.
        /// ValidatePassword refuses a non-empty password while this is false.
        /// </summary>
        public bool PasswordRequirementsValid
        {
            set
            {
                m_PasswordRequirementsValid = value;
                OnPropertyChanged();
            }

            get => m_PasswordRequirementsValid;
        }

        /// <summary>
        /// Mirrors whether the terms checkbox has an error after step 4 is validated, so the view
        /// can show or hide the message.
        /// </summary>
        public bool ShowTermsAndConditionsError
        {
            set
            {
                m_ShowTermsAndConditionsError = value;
                OnPropertyChanged();
            }

            get => m_ShowTermsAndConditionsError;
        }

        public ValidatableObject<string> Password
        {
            set
            {
                m_Password = value;
                OnPropertyChanged();
            }

            get => m_Password;
        }

        public ValidatableObject<bool> AcceptTermsAndConditions
        {
            set
            {
                m_AcceptTermsAndConditions = value;
                OnPropertyChanged();
            }

            get => m_AcceptTermsAndConditions;
        }

        public bool SendPromotionsAndOffers
        {
            set
            {
                m_SendPromotionsAndOffers = value;
                OnPropertyChanged();
            }

            get => m_SendPromotionsAndOffers;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Basic rules check for presence and Format rules check shape. The ValidationType flags
        /// passed to Validate choose which group runs.
        /// </summary>
        private void AddValidations()
        {
            m_Firstname.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_GivenName_Required, ValidationType = ValidationType.Basic });
            m_Firstname.Validations.Add(new IsValidGivenNameRule { ValidationMessage = AppResources.RegisterPage.Validation_GivenName_Invalid, ValidationType = ValidationType.Format });

            m_Lastname.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_FamilyName_Required, ValidationType = ValidationType.Basic });
            m_Lastname.Validations.Add(new IsValidFamilyNameRule { ValidationMessage = AppResources.RegisterPage.Validation_FamilyName_Invalid, ValidationType = ValidationType.Format });

            m_PhoneNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_PhoneNumber_Required, ValidationType = ValidationType.Basic });
            m_PhoneNumber.Validations.Add(new IsValidPhoneNumberRule { ValidationMessage = AppResources.RegisterPage.Validation_PhoneNumber_Invalid, ValidationType = ValidationType.Format });

            m_Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_Email_Required, ValidationType = ValidationType.Basic });
            m_Email.Validations.Add(new IsValidEmailRule { ValidationMessage = AppResources.RegisterPage.Validation_Email_Invalid, ValidationType = ValidationType.Format });

            m_Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_Password_Required, ValidationType = ValidationType.Basic });

            m_AcceptTermsAndConditions.Validations.Add(new IsTrue { ValidationMessage = AppResources.RegisterPage.Validation_TermsAndConditions_Required, ValidationType = ValidationType.Basic });

            m_BirthDay.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_DOB_Required, ValidationType = ValidationType.Basic });
            m_BirthMonth.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_DOB_Required, ValidationType = ValidationType.Basic });
            m_BirthYear.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = AppResources.RegisterPage.Validation_DOB_Required, ValidationType = ValidationType.Basic });
            // The combined date of birth is checked against the same required message as its day,
            // month and year parts.
            m_DateOfBirth.Validations.Add(new IsNotNullOrEmptyRule<DateTime> { ValidationMessage = AppResources.RegisterPage.Validation_DOB_Required, ValidationType = ValidationType.Basic });
        }


        /// <summary>
        /// Every result is collected into a list before checking, so both names are validated and
        /// show their errors even when the first one fails.
        /// </summary>
        private bool ValidateStep1()
        {
            List<bool> validAttribute = new List<bool>();

            validAttribute.Add(ValidateFirstname(ValidationType.Basic | ValidationType.Format));
            validAttribute.Add(ValidateLastname(ValidationType.Basic | ValidationType.Format));

            bool isValid = !validAttribute.Any(x => !x);

            // Runs after all fields are validated, so listeners see the final set of errors.
            TriggerValidationComplete();

            return isValid;
        }

        /// <summary>
        /// First runs the email and phone rules, then a second phone check against the selected
        /// country's dialling code.
        /// </summary>
        private bool ValidateStep2()
        {
            var validAttribute = new List<bool>();

            validAttribute.Add(ValidateEmail(ValidationType.Basic | ValidationType.Format));
            validAttribute.Add(ValidatePhoneNumber(ValidationType.Basic | ValidationType.Format));

            bool isValid = !validAttribute.Any(x => !x);

            //Check PhoneNumber minLength | MaxLength
            bool phoneNumberValid = true;
            string idd = m_Country.IDD.ToString();
            if (phoneNumberValid)
            {
                if (!String.IsNullOrEmpty(PhoneNumber.Value) && !String.IsNullOrEmpty(idd))
                {
                    // This overload takes the dialling code. Its result can fail a number that
                    // already passed the format rule, and then its message replaces the field
                    // error.
                    phoneNumberValid = ValidatePhoneNumber(idd, PhoneNumber.Value);
                    if (!phoneNumberValid)
                    {
                        PhoneNumber.Error = AppResources.EditProfilePage.Validation_PhoneNumber_Invalid;
                    }
                }
            }

            TriggerValidationComplete();
            // Both checks must pass. A number with the right format but the wrong length for the
            // country still blocks step 2.
            return isValid && phoneNumberValid;
        }

        /// <summary>
        /// Any exception from the birth date check is logged and shown as a generic error popup,
        /// and the step counts as invalid.
        /// </summary>
        public bool ValidateStep3()
        {
            try
            {
                return ValidateBirthDate();
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackException(e, PageType.Registration3);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.Registration3, null, null);
            }
            return false;
        }

        /// <summary>
        /// Both checks run before the result is combined, so the password and terms errors can
        /// appear together.
        /// </summary>
        private bool ValidateStep4()
        {
            bool isValid = false;

            var validAttribute = new List<bool>();

            validAttribute.Add(ValidatePassword(ValidationType.Basic));
            validAttribute.Add(ValidateAcceptTermsAndConditions(ValidationType.Basic));

            isValid = !validAttribute.Any(x => !x);
            // Drives the separate terms error display from whatever message the terms validation
            // left.
            ShowTermsAndConditionsError = !String.IsNullOrEmpty(AcceptTermsAndConditions.Error);

            return isValid;
        }

        /// <summary>
        /// Returns true only when the Basic rule passes and PasswordRequirementsValid is true. An
        /// empty password shows the required message. A non-empty password that fails the
        /// requirements gets the requirements message instead.
        /// </summary>
        private bool ValidatePassword(ValidationType validationType)
        {
            if (m_Password.Validate(validationType))
            {
                if (!PasswordRequirementsValid)
                {
                    m_Password.Error = AppResources.ResetPasswordPage.Validation_Password_Requirements;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs Validate on the terms field, whose only rule is IsTrue, so the box must be ticked.
        /// </summary>
        private bool ValidateAcceptTermsAndConditions(ValidationType validationType)
        {
            return m_AcceptTermsAndConditions.Validate();
        }

        /// <summary>
        /// Sends the collected registration. It always returns true; the outcome shows up through
        /// navigation, field errors or popups.
        /// </summary>
        private async Task<bool> JoinAndRegisterAsync()
        {
            // A new token source is made when none exists or the last one was cancelled. Otherwise
            // the request would be cancelled before it starts.
            if (CancellationSource?.IsCancellationRequested ?? true)
            {
                CancellationSource = new CancellationTokenSource();
            }

            Request request = new Request();

            try
            {
                RegisterCredentials credentials = new RegisterCredentials
                {
                    Email = Email.Value,
                    Password = Password.Value
                };

                // The one promotions choice is sent as the opt-in for email, SMS and push alike.
                RegisterAndJoinData registerData = new RegisterAndJoinData
                {
                    FirstName = Firstname.Value,
                    LastName = Lastname.Value,
                    DateOfBirth = DateOfBirth.Value,
                    PhoneNumber = PhoneNumber.Value,
                    Country = m_Country.Name,
                    EmailOptIn = SendPromotionsAndOffers,
                    SMSOptIn = SendPromotionsAndOffers,
                    PushOptIn = SendPromotionsAndOffers,
                };

                // The phone number is also sent as a mobile number only when IsMobileNumber
                // accepts it for the chosen country.
                if (IsMobileNumber(registerData.Country, registerData.PhoneNumber))
                {
                    registerData.MobileNumber = PhoneNumber.Value;
                }
                var result = await request.RegisterAndJoinAsync(credentials, registerData, CancellationSource?.Token);

                //Check App Version
                if (await VerifyValidAppVersionFromResponse(result))
                {
                    // Error code 0 means success. Any other code goes to the switch below.
                    if (result.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.Registration, ApiEndpoint.RegisterAndJoin, true, result.ErrorCode, result.StatusCode);

                        AnalyticsServiceHelper.TrackRegistration(PageType.Registration, LoginMethod.Email, m_ProfileId);

                        //Get Token
                        m_Token = result.Data?.Token;
                        m_TokenExpiry = result.Data?.TokenExpiry;
                        m_ProfileId = result.Data?.Profile?.ProfileID;

                        //Send Registration
                        if (result.Data?.Profile?.PushOptIn ?? false)
                        {
                            // Push registration runs on a background task that is not awaited, so
                            // navigation does not wait for it.
                            Task.Run(() =>
                            {
                                PushNotificationHelper.Register(false);
                                PushNotificationHelper.RegisterDeviceID(result.Data.Profile, PageType.Registration);
                            });
                        }

                        //Set Logged User
                        ApplicationStateHelper.SetState(new ApplicationState()
                        {
                            Token = m_Token,
                            TokenExpiry = m_TokenExpiry.Value,
                            ProfileID = m_ProfileId,
                            CardNumber = result.Data.Card.CardNumber,
                            FirstName = result.Data.Profile.FirstName,
                            LastName = result.Data.Profile.LastName,
                            MobileNumber = result.Data.Profile.MobileNumber,
                            PushOptIn = result.Data.Profile.PushOptIn == true,
                            Country = result.Data.Profile.Country
                        });

                        //Track Login
                        AnalyticsServiceHelper.TrackLogin(PageType.Registration, LoginMethod.Email, m_ProfileId, true);

                        //Navigate to Home
                        if (!m_FromCheckout)
                        {
                            NavigationHelper.GoTo(PageType.Home);
                        }
                        else
                        {
                            // A checkout registration goes to the page given in the constructor,
                            // with Registration as the page it came from.
                            NavigationHelper.GoTo(m_ContinueTo, PageType.Registration);
                        }
                    }
                    else
                    {
                        switch (result.ErrorCode)
                        {
                            // Each GoBack steps back one page from page 4. Two steps return to
                            // page 2, where the phone and email fields are.
                            case 22072: //Returned when using a mobile number(attribute 2) that has already been created for another customer in CRM. 
                            case 22073: //Returned when using a mobile number(attribute 2) that is not possible to be converted into E.164 format. 
                            case 22075: //Returned when using a country name(attribute 1) that is not possible to be resolved to a country code(and therefore no mobile number can be calculated). 
                                PhoneNumber.Error = ErrorMessageHelper.GetErrorMessageOnly(result.ErrorCode, (int)result.StatusCode, PageType.Registration2, null);
                                NavigationHelper.GoBack(true);
                                NavigationHelper.GoBack(true);
                                break;
                            // Three steps back return to page 1, where the given name field is.
                            case 24072:
                                Firstname.Error = ErrorMessageHelper.GetErrorMessageOnly(result.ErrorCode, (int)result.StatusCode, PageType.Registration2, null);
                                NavigationHelper.GoBack(true);
                                NavigationHelper.GoBack(true);
                                NavigationHelper.GoBack(true);
                                break;
                            case 24076: // Attribute 3 value is not possible to be converted(case insensitive).
                                Email.Error = ErrorMessageHelper.GetErrorMessageOnly(result.ErrorCode, (int)result.StatusCode, PageType.Registration2, null);
                                NavigationHelper.GoBack(true);
                                NavigationHelper.GoBack(true);
                                break;
                            // The password is on the current page, so the error is shown without
                            // navigating.
                            case 25072: //Attribute 4 is empty. 
                            case 25073: //Attribute 4 is too short. 
                            case 25074: //Attribute 4 is too long. 
                            case 25075: //Attribute 4 contains invalid characters. 
                                Password.Error = ErrorMessageHelper.GetErrorMessageOnly(result.ErrorCode, (int)result.StatusCode, PageType.Registration2, null);
                                break;
                            default:
                                AnalyticsServiceHelper.TrackApiError(PageType.Registration4, ApiEndpoint.RegisterAndJoin, result.ErrorCode, result.StatusCode);
                                PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.Registration4, result.ErrorDetail, result.ErrorDescription);
                                break;
                        }
                        // Frees the submit lock so the user can correct the field and send again.
                        m_SubmitLock = false;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The timeout popup is shown only when this instance is not disposed and nobody
                // asked to cancel. A cancellation from CancelTask ends quietly.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                }
                m_SubmitLock = false;
            }
            catch (ConnectivityException)
            {
                await PopupMessage.ConnectionError();
                m_SubmitLock = false;
            }
            catch (Exception e)
            {
                AppCenterHelper.TrackException(e, PageType.Registration);
                PopupMessage.Error(int.MinValue, int.MinValue, PageType.Registration, null, null);
                m_SubmitLock = false;
            }
            // Every path returns true, including the error paths handled above.
            return true;
        }

        /// <summary>
        /// continueStep is the page number as a string. Any other value, or one that is not a
        /// string, does nothing.
        /// </summary>
        void Continue(object continueStep)
        {
            switch (continueStep as string)
            {
                case "1":
                    if (ValidateStep1())
                    {
                        NavigationHelper.GoTo(PageType.Registration2, this);
                    }
                    break;
                case "2":
                    if (ValidateStep2())
                    {
                        NavigationHelper.GoTo(PageType.Registration3, this);
                    }
                    break;
                case "3":
                    if (ValidateStep3())
                    {
                        NavigationHelper.GoTo(PageType.Registration4, this);
                    }
                    break;
                case "4":
                    if (!m_SubmitLock)
                    {
                        m_SubmitLock = true;
                        if (ValidateStep4())
                        {
                            // The work is started without waiting for it, so the command returns
                            // at once. The lock stays held until JoinAndRegisterAsync clears it.
                            BeginWorkAsync(JoinAndRegisterAsync).ConfigureAwait(false);
                        }
                        else
                        {
                            m_SubmitLock = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Token cancellation
        /// </summary>
        public void CancelTask()
        {
            // Cancels only a live source that has not been cancelled yet. Any exception during
            // cancellation is swallowed, so leaving the page never throws.
            try
            {
                if (CancellationSource != null)
                {
                    if (CancellationSource.Token.CanBeCanceled && !CancellationSource.IsCancellationRequested)
                    {
                        CancellationSource.Cancel();
                    }
                }
            }
            catch
            {
                // Intentionally do nothing
            }
        }

        private void OnContinueToEmailAddressField(EventArgs e)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null call.
            EventHandler handler = ContinueToEmailAddressField;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnContinueToScrollDown(EventArgs e)
        {
            EventHandler handler = ContinueToScrollDown;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Events are raised on the main thread because their handlers change the UI. Element names
        /// not listed here are ignored.
        /// </summary>
        void ContinueTo(string callerElement)
        {
            switch (callerElement)
            {
                case "Telephone":
                    Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        OnContinueToEmailAddressField(EventArgs.Empty);
                    }
                    );
                    break;
                case "ScrollDown":
                    Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        OnContinueToScrollDown(EventArgs.Empty);
                    }
                    );
                    break;
            }
        }
        #endregion
    }
}
