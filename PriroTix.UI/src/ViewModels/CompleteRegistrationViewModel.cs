/*
 * Drives the page that finishes a member's sign-up: it builds validatable form fields with rules,
 * prefills them either from an existing member profile or from an earlier registration step, and
 * submits them to the join service. Either overload first runs the parameterless constructor,
 * which creates the fields and attaches rules, then stores the token, its expiry and the profile
 * id that later requests and the saved application state use. Register checks IsBusy, runs
 * Validate, and only then starts RegisterAsync in the background. RegisterAsync turns picker index
 * strings back into keys, sends the join request, fetches the resulting profile, saves it as
 * application state and navigates home or shows an error popup.
 */
using PriroTix.AppResources;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Extends BaseProfileViewModel, whose shared profile fields (names, email, phone numbers,
    /// birth date parts, country, state, city, postcode, gender) this class creates in its
    /// constructor and then validates and submits.
    /// </summary>
    public class CompleteRegistrationViewModel : BaseProfileViewModel
    {
        #region Private Members

        /// <summary>
        /// Card number and access code the member enters when they already hold a card; they are
        /// validated and sent only while HaveACard is true.
        /// </summary>
        ValidatableObject<string> m_CardNumber;
        ValidatableObject<string> m_AccessCode;

        bool m_HaveACard;
        /// <summary>
        /// Token, expiry and profile id are set by either overload constructor and reused for the
        /// join call, the profile fetch and the saved ApplicationState.
        /// </summary>
        string m_Token;
        DateTime m_TokenExpiry;
        string m_ProfileId;
        /// <summary>
        /// SMS opt-in, filled from the loaded profile or from the registration choice and sent with
        /// the join request.
        /// </summary>
        bool m_SMSOptIn;


        #endregion

        #region Commands

        /// <summary>
        /// Each validate command receives the ValidationType from the view, so a field can be
        /// checked for presence or format as the user edits it.
        /// </summary>
        public ICommand ValidateCardNumberCommand => new Command<ValidationType>((ValidationType arg) => ValidateCardNumber(arg));

        public ICommand ValidateAccessCodeCommand => new Command<ValidationType>((ValidationType arg) => ValidateAccessCode(arg));

        public ICommand ValidateDateOfBirthCommand => new Command<ValidationType>((ValidationType arg) => ValidateDateOfBirth(arg));

        public ICommand ValidateUserNameCommand => new Command<ValidationType>((ValidationType arg) => ValidateUserName(arg));

        /// <summary>
        /// Register returns at once when a submission is already running.
        /// </summary>
        public ICommand RegisterCommand => new Command(() => Register());

        #endregion

        #region Constructor

        public CompleteRegistrationViewModel()
        {
            Countries = GetCountries();
            Genders = GetGenders();
            HaveACard = false;

            // The birth date picker range: at most 120 years back, and no later than the
            // configured minimum age; for a MinimumAge of 18, MaxDate falls exactly 18 years
            // before now.
            MinDate = DateTime.Now.AddYears(-120);
            MaxDate = DateTime.Now.AddYears(AppSettings.MinimumAge * -1);

            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();
            m_Email = new ValidatableObject<string>();
            m_CardNumber = new ValidatableObject<string>();
            m_AccessCode = new ValidatableObject<string>();
            m_PhoneNumber = new ValidatableObject<string>();
            m_MobileNumber = new ValidatableObject<string>();
            m_DateOfBirth = new ValidatableObject<DateTime>();
            // The birth date starts at MaxDate, and the separate day, month and year strings are
            // taken from it so all four agree from the start.
            m_DateOfBirth.Value = m_MaxDate;
            m_BirthDay = new ValidatableObject<string>();
            m_BirthMonth = new ValidatableObject<string>();
            m_BirthYear = new ValidatableObject<string>();
            m_BirthDay.Value = m_DateOfBirth.Value.Day.ToString();
            m_BirthMonth.Value = m_DateOfBirth.Value.Month.ToString();
            m_BirthYear.Value = m_DateOfBirth.Value.Year.ToString();
            m_Country = new ValidatableObject<string>();
            m_CountryCode = new ValidatableObject<string>();
            m_Postcode = new ValidatableObject<string>();
            m_Gender = new ValidatableObject<string>();
            m_City = new ValidatableObject<string>();
            m_State = new ValidatableObject<string>();

            // Only address fields marked Available in the settings are kept.
            m_AddressFields = (from x in AppSettings.AddressFields where x.Available select x).ToList();

            // Must run after every field is created, because it adds rules to each of them.
            AddValidations();
        }

        #endregion

        #region Overload Constructor

        //Login with Email Constructor
        public CompleteRegistrationViewModel(MemberLogin memberLogin) : this()
        {
            //initialize states
            if (!string.IsNullOrEmpty(memberLogin.Profile?.Country))
            {
                // States depend on the country: the profile's country if it has one, otherwise the
                // only configured country; with several countries and none on the profile, this
                // constructor sets no States.
                States = GetStatesFor(memberLogin.Profile.Country);
            }
            else if (Countries.Count == 1)
            {
                States = GetStatesFor(Countries[0].Value);
            }

            m_Token = memberLogin.Token;
            m_TokenExpiry = memberLogin.TokenExpiry;
            // The profile id is null when the login carries no profile.
            m_ProfileId = memberLogin.Profile?.ProfileID;

            // Profile fields are filled asynchronously through BeginWorkAsync, so the constructor
            // returns before they are set; a null profile still gets the single country and state
            // preselected.
            BeginWorkAsync<MemberProfile>(async (profile) => { return await LoadProfileAsync(profile); }, memberLogin.Profile);
        }

        //Register Constructor
        public CompleteRegistrationViewModel(OAuthTokenResponse Token, RegistrationViewModel registrationVM) : this()
        {
            // Here the token response supplies the profile id, and the remaining fields are seeded
            // from the earlier registration step.
            m_Token = Token.Token;
            m_TokenExpiry = Token.TokenExpiry;
            m_ProfileId = Token.ProfileID;

            GetProfile(registrationVM);
        }
        #endregion

        #region Public Properties

        public ValidatableObject<string> CardNumber
        {
            get
            {
                return m_CardNumber;
            }
            set
            {
                m_CardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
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

        /// <summary>
        /// Setting HaveACard also raises a change for HaveACardSwitchText, since that text is
        /// computed from this flag.
        /// </summary>
        public bool HaveACard
        {
            get
            {
                return m_HaveACard;
            }
            set
            {
                m_HaveACard = value;
                OnPropertyChanged(nameof(HaveACard));
                OnPropertyChanged(nameof(HaveACardSwitchText));
            }
        }

        public string HaveACardSwitchText => m_HaveACard ? RegisterPage.HaveANorneNor_Yes : RegisterPage.HaveANorneNor_No;

        /// <summary>
        /// Card entry is offered only when the gift or reward module is on and no card number has
        /// been entered yet.
        /// </summary>
        public bool IsCardRegistrationAvailable => (Modules.GiftOrReward && string.IsNullOrEmpty(CardNumber.Value));


        #endregion

        #region Validation

        /// <summary>
        /// Rules are attached once here; presence rules use ValidationType.Basic and pattern rules
        /// use ValidationType.Format, so callers choose which kind runs by the type they pass.
        /// </summary>
        void AddValidations()
        {
            // add custom per config settings
            if (IsCardRegistrationAvailable)
            {
                // Card rules are added only if card registration is available when the constructor
                // runs; later changes to that state add or remove nothing.
                m_CardNumber.Validations.Add(new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = RegisterPage.Validation_CardNumber_Required,
                    ValidationType = ValidationType.Basic
                });
                m_AccessCode.Validations.Add(new IsNotNullOrEmptyRule<string>
                {
                    ValidationMessage = RegisterPage.Validation_AccessCode_Required,
                    ValidationType = ValidationType.Basic
                });
            }
            m_Firstname.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_GivenName_Required,
                ValidationType = Validations.ValidationType.Basic
            });
            m_Lastname.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_FamilyName_Required,
                ValidationType = Validations.ValidationType.Basic
            });
            m_Email.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_Email_Required,
                ValidationType = Validations.ValidationType.Basic
            });

            m_DateOfBirth.Validations.Add(new IsNotNullOrEmptyRule<DateTime>
            {
                ValidationMessage = RegisterPage.Validation_DOB_Required,
                ValidationType = Validations.ValidationType.Basic
            });

            m_PhoneNumber.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_PhoneNumber_Required,
                ValidationType = Validations.ValidationType.Basic
            });

            // The phone number has both a presence rule and a format rule, while the mobile number
            // gets only a format rule and no presence rule.
            m_PhoneNumber.Validations.Add(new IsValidPhoneNumberRule
            {
                ValidationMessage = RegisterPage.Validation_PhoneNumber_Invalid,
                ValidationType = Validations.ValidationType.Format
            });

            m_MobileNumber.Validations.Add(new IsValidMobileNumberRule
            {
                ValidationMessage = RegisterPage.Validation_PhoneNumber_Invalid,
                ValidationType = Validations.ValidationType.Format
            });

            m_Country.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_Country_Required,
                ValidationType = Validations.ValidationType.Basic
            });

            m_Gender.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = RegisterPage.Validation_Gender_Required,
                ValidationType = Validations.ValidationType.Basic
            });

            // validate postcode based on country selection
            m_Postcode.Validations.Add(new IsValidPostCodeRule
            {
                ValidationMessage = EditProfilePage.Validation_PostCode_Invalid,
                ValidationType = ValidationType.Format
            });

            // Lets configuration-driven fields add their own rules after the fixed ones.
            AddValidationsPerConfig();
        }
        bool Validate()
        {
            // Every check is run and its result collected, rather than stopping at the first
            // failure, so each invalid field shows its message at once.
            var v = new List<bool>();

            // ValidateCardNumber and ValidateAccessCode pass automatically when HaveACard is
            // false.
            if (IsCardRegistrationAvailable)
            {
                v.Add(ValidateCardNumber(ValidationType.Basic));
                v.Add(ValidateAccessCode(ValidationType.Basic));
            }
            v.Add(ValidateFirstname(ValidationType.Basic));
            v.Add(ValidateLastname(ValidationType.Basic));
            v.Add(ValidateDateOfBirth(ValidationType.Basic));
            v.Add(ValidateGender(ValidationType.Basic));
            v.Add(ValidateEmail(ValidationType.Basic));
            v.Add(ValidateCountry(ValidationType.Basic));
            // Both rule kinds are run on the phone number by combining the flags.
            v.Add(ValidatePhoneNumber(Validations.ValidationType.Basic | Validations.ValidationType.Format));
            v.Add(ValidateMobileNumber(ValidationType.Format));

            // Per-configuration checks append their results to the same list.
            ValidatePerConfig(v);

            // True only when the list holds no false entry.
            bool isValid = (!v.Any((x) => { return !x; }));

            bool isMobileNumberValid = true;
            bool isPhoneNumberValid = true;
            // Holds the postcode format result, which is combined into the return value.
            bool isPhoneValid = ValidatePostCode(ValidationType.Format);

            string countryCode;

            try
            {
                // Country-aware number checks run only when both the number and the country code
                // are non-empty; an exception anywhere in this block is swallowed, leaving the
                // flags at the values they had reached.
                countryCode = GetCountryCodeFromSelectedCounty(Country.Value);
                //Check for phone number if required
                if (isPhoneNumberValid)
                {
                    if (!string.IsNullOrEmpty(PhoneNumber.Value) && !string.IsNullOrEmpty(countryCode))
                    {
                        isPhoneNumberValid = ValidatePhoneNumber(countryCode, PhoneNumber.Value);
                        if (!isPhoneNumberValid)
                        {
                            // Replaces the field error with the profile page's invalid-number
                            // message.
                            PhoneNumber.Error = EditProfilePage.Validation_PhoneNumber_Invalid;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(MobileNumber.Value) && !string.IsNullOrEmpty(countryCode))
                {
                    isMobileNumberValid = ValidatePhoneNumber(countryCode, MobileNumber.Value);
                    if (!isMobileNumberValid)
                    {
                        MobileNumber.Error = EditProfilePage.Validation_MobileNumber_Invalid;
                    }
                }
            }
            catch
            {
            }

            // Raised after all error texts, including the country-aware ones, have been set.
            TriggerValidationComplete();

            // For example, all collected checks passing but a mobile number rejected for the
            // selected country code still returns false.
            return (isValid && isMobileNumberValid && isPhoneNumberValid && isPhoneValid);
        }

        /// <summary>
        /// With no card, the card fields are not required and count as valid.
        /// </summary>
        bool ValidateCardNumber(ValidationType validationType) => !HaveACard || m_CardNumber.Validate(validationType);

        bool ValidateAccessCode(ValidationType validationType) => !HaveACard || m_AccessCode.Validate(validationType);

        /// <summary>
        /// Checks m_CardNumber with the given type, whatever the HaveACard setting.
        /// </summary>
        bool ValidateUserName(ValidationType validationType) => m_CardNumber.Validate(validationType);

        #endregion

        #region Methods
        /// <summary>
        /// Loads the states for a country from a resource class named after it; each resource entry
        /// becomes a picker item, sorted by key. An empty country, or any failure to find or read
        /// the resources (Type.GetType returns null for an unknown name and the ResourceManager
        /// then throws), gives an empty list.
        /// </summary>
        List<PickerData> GetStatesFor(string country)
        {
            List<PickerData> pickerData = new List<PickerData>();
            //return default
            if (!string.IsNullOrEmpty(country))
            {
                try
                {
                    var states = Type.GetType("PriroTix.UI.App_Resources.States." + country);
                    var rm = new System.Resources.ResourceManager(states);
                    // Reads the invariant-culture set, creating it if needed and falling back
                    // through parent cultures.
                    var chk = rm.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);

                    foreach (System.Collections.DictionaryEntry entry in chk)
                    {
                        pickerData.Add(new PickerData { Key = entry.Key.ToString(), Value = entry.Value.ToString() });
                    }
                }
                catch
                {
                }
                pickerData = pickerData.OrderBy(a => a.Key).ToList();
            }

            return pickerData;
        }

        async Task<bool> LoadProfileAsync(MemberProfile profile)
        {
            await Task.Delay(1000);

            // Gender is stored as the index into AppSettings.Genders; a null profile or an
            // unmatched gender yields -1 and leaves the field untouched.
            int index = profile != null ? GetGenderIndex(profile.Gender.GetValueOrDefault()) : -1;
            if (index >= 0)
            {
                Gender.Value = index.ToString();
            }
            // With a single configured country it is preselected as index 0 and its code stored.
            if (Countries.Count == 1)
            {
                Country.Value = "0";
                CountrySelectedIndex = "0";
                CountryCode.Value = GetCountryCodeFromSelectedCounty(Country.Value);
            }
            //initialize state
            if (States?.Count == 1)
            {
                State.Value = "0";
            }

            if (profile != null)
            {

                // The country code is needed to tell whether a phone number is a mobile one.
                string countryCode = GetCountryCodeFromSelectedCounty(Country.Value);
                Firstname.Value = profile.FirstName;
                Lastname.Value = profile.LastName;
                Email.Value = profile.Email;
                PhoneNumber.Value = profile.PhoneNumber;
                // A profile without a mobile number gets its phone number copied into MobileNumber
                // when that number is a mobile for the country.
                if (string.IsNullOrEmpty(profile.MobileNumber))
                {
                    if (IsMobileNumber(countryCode, profile.PhoneNumber))
                    {
                        MobileNumber.Value = PhoneNumber.Value;
                    }
                }
                else
                {
                    MobileNumber.Value = profile.MobileNumber;
                }
                if (UseCity)
                {
                    City.Value = profile.City;
                }
                if (UsePostCode)
                {
                    PostCode.Value = profile.PostalCode;
                }
                if (UseState)
                {
                    var state = States?.FirstOrDefault(x => x.Key == profile.State);
                    // A state key not in the list makes IndexOf return -1, so State.Value becomes
                    // "-1"; RegisterAsync then fails to index it and sends no state. If States is
                    // null, the value becomes null.
                    State.Value = States?.IndexOf(state).ToString();
                }

                // Missing opt-ins default to false.
                m_PushOptIn = profile.PushOptIn.GetValueOrDefault();
                m_EmailOptIn = profile.EmailOptIn.GetValueOrDefault();
                m_SMSOptIn = profile.SMSOptIn.GetValueOrDefault();
            }

            return true;
        }

        /// <summary>
        /// Returns the position of the first gender in AppSettings.Genders whose KeyCode equals the
        /// enum's name ignoring case, or -1; for example Unknown would match a KeyCode of unknown.
        /// </summary>
        private int GetGenderIndex(Models.Gender gender)
        {
            int index = -1;
            for (int i = 0; i < AppSettings.Genders.Count; i++)
            {
                Core.Gender item = AppSettings.Genders[i];
                if (!string.IsNullOrEmpty(item.KeyCode) && item.KeyCode.Equals(gender.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    index = i; break;
                }
            }
            return index;
        }

        /// <summary>
        /// Seeds fields for a member arriving from the registration step: the first gender is
        /// preselected, the country is set by index, and the phone number plus the promotions
        /// choice are carried over.
        /// </summary>
        void GetProfile(RegistrationViewModel vm)
        {
            Gender.Value = "0";

            //This will set single country as selected country
            if (Countries.Count == 1)
            {
                Country.Value = "0";
            }
            else
            {

                // sets selected country
                for (int i = 0; i < AppSettings.Countries.Count; i++)
                {
                    // Replaces a matching country code in Country.Value with that country's index,
                    // the form the picker uses.
                    if (AppSettings.Countries[i].CountryCode.Equals(Country.Value, StringComparison.OrdinalIgnoreCase))
                    {
                        Country.Value = i.ToString();
                    }
                }

            }

            //This will set single state as selected state
            if (States?.Count == 1)
            {
                State.Value = "0";
            }

            if (vm != null)
            {

                string countryCode = GetCountryCodeFromSelectedCounty(Country.Value);
                PhoneNumber.Value = vm.PhoneNumber.Value;
                if (IsMobileNumber(countryCode, PhoneNumber.Value))
                {
                    MobileNumber.Value = PhoneNumber.Value;
                }
                // The single promotions choice sets push, email and SMS opt-ins alike.
                m_PushOptIn = m_EmailOptIn = m_SMSOptIn = vm.SendPromotionsAndOffers;
            }
        }

        void Register()
        {
            // Prevents a second submission while one is in progress.
            if (IsBusy) return;
            if (Validate())
            {
                // IsBusy is set before the work starts so repeated taps are rejected.
                IsBusy = true;
                // The task is started and not awaited; RegisterAsync reports its own errors.
                _ = BeginWorkAsync(async () => { return await RegisterAsync(); }).ConfigureAwait(false);
            }
        }
        async Task<bool> RegisterAsync()
        {
            // Defaults sent when a picker value can't be resolved: no state, no country, Unknown
            // gender.
            string parsedState = null;
            string parsedCountry = null;
            Models.Gender gender = Models.Gender.Unknown;

            string parsedGender;
            try
            {
                // Picker values are index strings; a non-numeric or out-of-range index throws and
                // is caught, keeping the default. When the key doesn't name a Gender member,
                // TryParse sets gender to the enum's default value.
                parsedGender = Genders[Int32.Parse(Gender.Value)].Key;
                Enum.TryParse(parsedGender, true, out gender);
            }
            catch { }

            try
            {
                // Country is read from CountrySelectedIndex, not Country.Value.
                parsedCountry = Countries[Int32.Parse(CountrySelectedIndex)].Value;
            }
            catch { }

            try
            {
                parsedState = States[Int32.Parse(State.Value)].Value;
            }
            catch { }

            try
            {
                RequestService rs = new RequestService();
                ApiRequestData joinRequest = new ApiRequestData()
                {
                    Uri = $"{AppSettings.APIConfig.ProfileServer}{AppSettings.APIConfig.Join}",
                    ClientTimeStamp = rs.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                    AuthToken = m_Token
                };



                // Card number and access code are sent as empty strings when the member has no
                // card.
                Join join = new Join()
                {
                    FirstName = Firstname.Value,
                    LastName = Lastname.Value,
                    Email = Email.Value,
                    DateOfBirth = DateOfBirth.Value,
                    CardNumber = HaveACard ? CardNumber.Value : string.Empty,
                    CardAccessCode = HaveACard ? AccessCode.Value : string.Empty,
                    Gender = gender,
                    PhoneNumber = PhoneNumber.Value,
                    MobileNumber = MobileNumber.Value,
                    PostalCode = PostCode.Value,
                    Country = parsedCountry,
                    ProfileID = m_ProfileId,
                    EmailOptIn = m_EmailOptIn,
                    SMSOptIn = m_SMSOptIn,
                    PushOptIn = m_PushOptIn,
                    City = City.Value,
                    State = parsedState
                };

                // join

                Request request = new Request();
                // An ErrorCode of 0 means success; any other code is tracked and shown in a popup.
                DataResponse<ServiceResponse> joinResult = await request.CompleteRegistrationAsync(m_Token, join);

                if (joinResult.ErrorCode == 0)
                {
                    AnalyticsServiceHelper.TrackApiCall(PageType.CompleteRegistration, ApiEndpoint.Join, false, joinResult.ErrorCode, joinResult.StatusCode);
                    ApiRequestData profilerequest = new ApiRequestData()
                    {
                        Uri = $"{ AppSettings.APIConfig.AppServer }{ AppSettings.APIConfig.CardDetails }",
                        ClientTimeStamp = rs.GetUnixTimestamp(DateTime.UtcNow).ToString(),
                        DeviceId = "",
                        AuthToken = m_Token
                    };

                    // After a successful join, the profile is fetched to obtain the card number
                    // and details for the stored state.
                    DataResponse<MemberProfileWithCardNumber> profileResult =
                        await request.GetProfileAsync(m_Token);

                    if (profileResult.ErrorCode == 0)
                    {
                        AnalyticsServiceHelper.TrackApiCall(PageType.CompleteRegistration, ApiEndpoint.GetProfile, true, profileResult.ErrorCode, profileResult.StatusCode);
                        AnalyticsServiceHelper.TrackRegistration(PageType.CompleteRegistration, LoginMethod.Email, m_ProfileId);

                        // Stores the session: token, expiry and profile id from construction, the
                        // rest from the fetched profile.
                        ApplicationStateHelper.SetState(new ApplicationState()
                        {
                            Token = m_Token,
                            TokenExpiry = m_TokenExpiry,
                            ProfileID = m_ProfileId,
                            CardNumber = profileResult.Data.CardNumber,
                            FirstName = profileResult.Data.FirstName,
                            LastName = profileResult.Data.LastName,
                            MobileNumber = profileResult.Data.MobileNumber,
                            PushOptIn = profileResult.Data.PushOptIn.GetValueOrDefault(),
                            Country = profileResult.Data.Country
                        });

                        if (profileResult.Data.PushOptIn.GetValueOrDefault() == true)
                        {
                            // Push registration runs in the background and is not awaited, so
                            // navigation isn't held up.
                            _ = Task.Run(() =>
                            {
                                PushNotificationHelper.Register(false);
                                PushNotificationHelper.RegisterDeviceID(profileResult.Data, PageType.CompleteRegistration);
                            });
                        }

                        AnalyticsServiceHelper.TrackLogin(PageType.CompleteRegistration, LoginMethod.Email, m_ProfileId, true);

                        // Home is reached only when both calls succeed.
                        NavigationHelper.GoTo(PageType.Home);
                    }
                    else
                    {
                        AnalyticsServiceHelper.TrackApiError(PageType.CompleteRegistration, ApiEndpoint.GetProfile, profileResult.ErrorCode, profileResult.StatusCode);
                        PopupMessage.Error(profileResult.ErrorCode, (int)profileResult.StatusCode, PageType.CompleteRegistration, profileResult.ErrorDetail, profileResult.ErrorDescription);
                    }
                }
                else
                {
                    AnalyticsServiceHelper.TrackApiError(PageType.CompleteRegistration, ApiEndpoint.Join, joinResult.ErrorCode, joinResult.StatusCode);
                    PopupMessage.Error(joinResult.ErrorCode, (int)joinResult.StatusCode, PageType.CompleteRegistration, joinResult.ErrorDetail, joinResult.ErrorDescription);
                }
            }
            catch (ConnectivityException)
            {
                // On lost connectivity the busy state is cleared, the popup is awaited, and the
                // user goes back to Login.
                NotBusy();
                await PopupMessage.ConnectionError();
                NavigationHelper.GoTo(PageType.Login);
            }
            catch
            {

                // Any other exception shows a generic error popup with Int32.MinValue in place of
                // the error and status codes.
                PopupMessage.Error(Int32.MinValue, Int32.MinValue, PageType.CompleteRegistration, null, null);
            }

            // Returns true whatever the outcome; success or failure is shown through navigation or
            // popups.
            return true;
        }


        #endregion

    }
}
