/*
 * Backs a profile-editing screen for the signed-in member. The constructor sets layout values and
 * date limits, creates the validatable fields and their rules, and then starts loading the profile
 * from the service into those fields. The update command runs Validate, which applies the field
 * rules plus phone checks based on the selected country. Only when every check passes does
 * UpdateUserProfileAsync write the edited values onto the loaded profile and send it back. Push
 * opt-in changes drive device registration or clearing of cached push data, and m_LoadedProfile is
 * shared by loading, updating and push registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Simplicity.UI.XF;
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
    public class EditProfileViewModel : BaseProfileViewModel
    {
        private bool m_SettingCopyVisible;
        private bool m_LocationOptIn;
        private double m_DOBEntryWidth;
        private bool m_DeleteAccountEnabled;

        private PhoneNumberOption m_PhoneEntryOptions;
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public PhoneNumberOption PhoneEntryOptions
        {
            get => m_PhoneEntryOptions;
            set
            {
                m_PhoneEntryOptions = value;
                OnPropertyChanged(nameof(PhoneEntryOptions));
            }
        }

        /// <summary>
        /// A new Command is built each time the property is read. It calls Update, which ignores
        /// the call while busy or while submit is disabled.
        /// </summary>
        public ICommand UpdateCommand => new Command(() => Update());
        public ICommand DeleteAccountCommand => new Command(() => DeleteAccount());

        public EditProfileViewModel()
        {
            PhoneEntryOptions = (PhoneNumberOption)13;
            // Small devices get a narrower date-of-birth entry: 80 instead of 105.
            if (DeviceHelper.IsSmallDevice)
            {
                DOBEntryWidth = 80;
            }
            else
            {
                DOBEntryWidth = 105;
            }
            DeleteAccountEnabled = true;

            Countries = GetCountries();
            Genders = GetGenders();

            // Birth dates are limited to ages 18 through 120, measured from the moment of
            // construction. A user who turns 18 tomorrow is therefore one day past MaxDate.
            MinDate = DateTime.Now.AddYears(-120);
            MaxDate = DateTime.Now.AddYears(-18);

            // The fields must exist before AddValidations attaches rules to them and before the
            // profile load writes their values.
            m_Firstname = new ValidatableObject<string>();
            m_Lastname = new ValidatableObject<string>();
            m_Email = new ValidatableObject<string>();
            m_PhoneNumber = new ValidatableObject<string>();
            m_MobileNumber = new ValidatableObject<string>();
            m_Postcode = new ValidatableObject<string>();
            m_DateOfBirth = new ValidatableObject<DateTime>();
            m_BirthDay = new ValidatableObject<string>();
            m_BirthMonth = new ValidatableObject<string>();
            m_BirthYear = new ValidatableObject<string>();
            m_Country = new ValidatableObject<string>();
            m_CountryCode = new ValidatableObject<string>();
            m_CountryCodeMobileNumber = new ValidatableObject<string>();
            m_Postcode = new ValidatableObject<string>();
            m_Gender = new ValidatableObject<string>();
            m_City = new ValidatableObject<string>();
            m_State = new ValidatableObject<string>();

            // Only address fields marked available are kept; SetProfilePerConfig later walks this
            // list.
            m_AddressFields = AppSettings.AddressFields.Where(x => x.Available).ToList();

            // The country selection is held as a string index, and "0" preselects the only
            // country.
            if (Countries.Count == 1)
                CountrySelectedIndex = "0";

            AddValidations();

            // The load is started but not awaited, so the constructor returns before the fields
            // are filled.
            BeginWorkAsync(LoadProfileAsync);
        }

        /// <summary>
        /// Every set runs the push follow-up, including the set made when the loaded profile is
        /// applied.
        /// </summary>
        public bool PushOptIn
        {
            get => m_PushOptIn;
            set
            {
                m_PushOptIn = value;
                OnPropertyChanged(nameof(PushOptIn));
                UpdateAfterPushOptionChanged();
            }
        }

        public bool SettingCopyVisible
        {
            get => m_SettingCopyVisible;
            set
            {
                m_SettingCopyVisible = value;
                OnPropertyChanged(nameof(SettingCopyVisible));
            }
        }

        /// <summary>
        /// Turning this on triggers the location permission check and request.
        /// </summary>
        public bool LocationOptIn
        {
            get => m_LocationOptIn;
            set
            {
                m_LocationOptIn = value;
                OnPropertyChanged(nameof(LocationOptIn));
                UpdateAfterLocationOptIn();
            }
        }

        public double DOBEntryWidth
        {
            get => m_DOBEntryWidth;
            set
            {
                m_DOBEntryWidth = value;
                OnPropertyChanged(nameof(DOBEntryWidth));
            }
        }

        public bool DeleteAccountEnabled
        {
            get => m_DeleteAccountEnabled;
            set
            {
                m_DeleteAccountEnabled = value;
                OnPropertyChanged(nameof(DeleteAccountEnabled));
            }
        }

        /// <summary>
        /// Loads the profile and copies it into the fields. Nothing happens if there is no valid
        /// app state or the response fails VerifyServiceResponse. A nonzero error code or a caught
        /// exception shows a popup and returns to the previous page. The result is true whenever
        /// the method completes.
        /// </summary>
        public async Task<bool> LoadProfileAsync()
        {
            Request request = new Request();
            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    DataResponse<MemberProfile> result = await request.GetBaseProfileAsync(appState.Token, CancellationSource.Token);
                    if (await VerifyServiceResponse(result))
                    {
                        if (result.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.EditProfile, ApiEndpoint.GetProfile, result.Data != null, result.ErrorCode, result.StatusCode);
                            // Stored before the fields are set, because setting PushOptIn below
                            // may register the device using m_LoadedProfile.
                            m_LoadedProfile = result.Data;
                            if (result.Data != null)
                            {
                                Firstname.Value = result.Data.FirstName;
                                Lastname.Value = result.Data.LastName;
                                Email.Value = result.Data.Email;
                                // A missing birth date becomes DateTime.MinValue, and the day,
                                // month and year strings become null. UpdateUserProfileAsync turns
                                // MinValue back into null.
                                DateOfBirth.Value = result.Data.DateOfBirth ?? DateTime.MinValue;
                                BirthDay.Value = result.Data.DateOfBirth?.ToString(Format.DoB_Day_FormatString);
                                BirthMonth.Value = result.Data.DateOfBirth?.ToString(Format.DoB_Month_FormatString);
                                BirthYear.Value = result.Data.DateOfBirth?.Year.ToString();
                                PostCode.Value = result.Data.PostalCode;
                                // A null opt-in counts as false, and this assignment runs the
                                // PushOptIn setter's registration logic.
                                PushOptIn = result.Data.PushOptIn == true;
                                EmailOptIn = result.Data.EmailOptIn == true;

                                // Gender is stored as an index string. The loop does not break, so
                                // the last case-insensitive match wins. UpdateUserProfileAsync
                                // reads the index against Genders, so both lists must share order.
                                for (int idx = 0; idx < AppSettings.Genders.Count; idx++)
                                {
                                    if (AppSettings.Genders[idx].KeyCode.Equals(result.Data.Gender.ToString(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        Gender.Value = idx.ToString();
                                    }
                                }

                                // Matches the country by name, ignoring case. If nothing matches,
                                // the index keeps any value set in the constructor.
                                for (int idx = 0; idx < AppSettings.Countries.Count; idx++)
                                {
                                    if (AppSettings.Countries[idx].Name.Equals(result.Data.Country, StringComparison.OrdinalIgnoreCase))
                                    {
                                        CountrySelectedIndex = idx.ToString();
                                    }
                                }

                                // A profile with no country still gets the sole available country
                                // selected.
                                if (String.IsNullOrEmpty(result.Data.Country) && Countries.Count == 1)
                                {
                                    CountrySelectedIndex = "0";
                                }

                                PhoneNumber.Value = result.Data.PhoneNumber;
                                // An empty phone number gets a country code prefilled from the
                                // selected country.
                                if (string.IsNullOrEmpty(PhoneNumber.Value))
                                {
                                    // Prefill phone number with country selected.. else use default..
                                    CountryCode.Value = GetCountryCodeFromSelectedCounty(Country.Value);
                                }
                                MobileNumber.Value = result.Data.MobileNumber;

                                if (string.IsNullOrEmpty(MobileNumber.Value))
                                {
                                    // Prefill mobile number with country selected.. else use default..
                                    CountryCodeMobileNumber.Value = GetCountryCodeFromSelectedCounty(Country.Value);
                                }
                            }
                        }
                        else
                        {
                            // Busy state is cleared before the error popup is awaited and the page
                            // navigates back.
                            NotBusy();
                            AnalyticsServiceHelper.TrackApiError(PageType.EditProfile, ApiEndpoint.GetProfile, result.ErrorCode, result.StatusCode);
                            await PopupMessage.Error(result.ErrorCode, (int)result.StatusCode, PageType.EditProfile, result.ErrorDetail, result.ErrorDescription);
                            await BackPreviousPageAsync();
                        }
                    }
                }
            }
            catch (OperationCanceledException) // request timeout..
            {
                // A cancellation counts as a timeout only when the view model is not disposed and
                // its own token was not cancelled. Otherwise it ends silently.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    // Request went too long..
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException) // No connection..
            {
                // No connection: clears busy state, shows the connection popup and leaves the
                // page.
                NotBusy();
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                // Any other failure is reported to AppCenter, shown as a generic error, and the
                // page is left.
                NotBusy();
                AppCenterHelper.TrackException(ex, PageType.EditProfile);
                await PopupMessage.Error();
                await BackPreviousPageAsync();
            }
            return true;
        }

        /// <summary>
        /// Basic rules cover presence and Format rules cover shape. Validate picks which kinds to
        /// run per field. Email only has a presence rule here, while mobile number and postcode
        /// only have format rules.
        /// </summary>
        private void AddValidations()
        {
            m_Firstname.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_GivenName_Required, ValidationType = ValidationType.Basic });
            m_Firstname.Validations.Add(new IsValidGivenNameRule() { ValidationMessage = EditProfilePage.Validation_GivenName_Invalid, ValidationType = ValidationType.Format });

            m_Lastname.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_FamilyName_Required, ValidationType = ValidationType.Basic });
            m_Lastname.Validations.Add(new IsValidFamilyNameRule() { ValidationMessage = EditProfilePage.Validation_FamilyName_Invalid, ValidationType = ValidationType.Format });

            m_Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_Email_Required, ValidationType = ValidationType.Basic });

            m_PhoneNumber.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_PhoneNumber_Required, ValidationType = ValidationType.Basic });
            m_PhoneNumber.Validations.Add(new IsValidPhoneNumberRule() { ValidationMessage = EditProfilePage.Validation_PhoneNumber_Invalid, ValidationType = ValidationType.Format });

            m_MobileNumber.Validations.Add(new IsValidMobileNumberRule() { ValidationMessage = EditProfilePage.Validation_MobileNumber_Invalid, ValidationType = ValidationType.Format });

            m_Country.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_Country_Required, ValidationType = ValidationType.Basic });

            m_Gender.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = EditProfilePage.Validation_Gender_Required, ValidationType = ValidationType.Basic });

            m_Postcode.Validations.Add(new IsValidPostCodeRule() { ValidationMessage = EditProfilePage.Validation_PostCode_Invalid, ValidationType = ValidationType.Format });

            AddValidationsPerConfig();
        }

        /// <summary>
        /// Each field check runs and is collected in a list rather than short-circuited, so every
        /// failing field gets its message in one pass. Country-specific phone checks then follow.
        /// </summary>
        private bool Validate()
        {
            List<bool> validations = new List<bool>();
            validations.Add(ValidateFirstname(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateLastname(ValidationType.Basic | ValidationType.Format));
            validations.Add(ValidateGender(ValidationType.Basic));
            validations.Add(ValidateCountry(ValidationType.Basic));
            validations.Add(ValidatePhoneNumber(ValidationType.Basic | ValidationType.Format));
            ValidatePerConfig(validations);

            // True only when no collected check failed.
            var passes = !validations.Any(x => !x);

            // Validate basic phone number..
            bool phonePasses = true;
            bool mobilePasses = true;
            // The postcode is checked for format only, separately from the list.
            bool postCodePasses = ValidatePostCode(ValidationType.Format);

            string countryCode;
            try
            {
                // If the index cannot be parsed or is out of range, the catch skips the country
                // checks and phone and mobile keep their earlier result.
                countryCode = Countries[Int32.Parse(CountrySelectedIndex)].Key;
                if (!String.IsNullOrEmpty(countryCode))
                {
                    // The code used for number checks comes from Country.Value; the key above only
                    // gates whether the checks run.
                    var currentCode = GetCountryCodeFromSelectedCounty(Country.Value);
                    if (phonePasses && !string.IsNullOrEmpty(PhoneNumber.Value) && !string.IsNullOrEmpty(currentCode))
                    {
                        // This checks the number against the country code, unlike the rule-based
                        // check in the list.
                        phonePasses = ValidatePhoneNumber(currentCode, PhoneNumber.Value);
                        if (!phonePasses)
                        {
                            PhoneNumber.Error = EditProfilePage.Validation_PhoneNumber_Invalid;
                        }
                    }
                    if (!string.IsNullOrEmpty(MobileNumber.Value) && !string.IsNullOrEmpty(currentCode))
                    {
                        // Mobile is checked only when it is non-empty, and a failure marks the
                        // field invalid along with its message.
                        mobilePasses = ValidatePhoneNumber(currentCode, MobileNumber.Value);
                        if (!mobilePasses)
                        {
                            MobileNumber.Error = EditProfilePage.Validation_MobileNumber_Invalid;
                            MobileNumber.IsValid = false;
                        }
                    }
                }
            }
            catch
            {
            }
            // Runs after all error messages are set, so observers see the final state.
            TriggerValidationComplete();
            // For example, if every rule passes but the mobile fails the country check, this
            // returns false and no update starts.
            return passes && mobilePasses && phonePasses && postCodePasses;
        }

        private void Update()
        {
            if (!IsBusy && SubmitEnabled)
            {
                if (Validate())
                {
                    // The update is started and not awaited, so the command returns at once.
                    BeginWorkAsync(UpdateUserProfileAsync).ConfigureAwait(false);
                }
            }
        }

        private void DeleteAccount()
        {
            if (!IsBusy && DeleteAccountEnabled)
            {
                // Passes the current email to the delete-account page; a null Email field passes
                // null.
                NavigationHelper.GoTo(PageType.DeleteAccount, Email?.Value);
            }
        }

        /// <summary>
        /// Writes the edited values onto the loaded profile and sends it to the service. Success
        /// updates app state when needed and leaves the page. Known service codes mark specific
        /// fields invalid, and any other code shows an error while staying on the page.
        /// </summary>
        private async Task<bool> UpdateUserProfileAsync()
        {
            Request request = new Request();
            string parsedCountry = null;
            Models.Gender gender = Models.Gender.Unknown;
            string parsedGender;
            try
            {
                // If parsing or indexing throws, gender stays Unknown. If TryParse fails, it
                // writes the enum's default value instead.
                parsedGender = Genders[Int32.Parse(Gender.Value)].Key;
                Enum.TryParse(parsedGender, true, out gender);
            }
            catch
            {
            }

            try
            {
                // Uses the entry's Value, while Validate uses its Key. On any failure, the country
                // stays null.
                parsedCountry = Countries[Int32.Parse(CountrySelectedIndex)].Value;
            }
            catch
            {
            }

            try
            {
                var appState = VerifyValidAppState();
                if (appState != null)
                {
                    string countryCode = GetCountryCodeFromSelectedCounty(Country.Value);
                    MemberProfile memberDetail = m_LoadedProfile;
                    // Holds the opt-in as loaded, read before any fields are written, so the test
                    // below sees an off-to-on change.
                    var pushOptIn = m_LoadedProfile.PushOptIn == true;
                    memberDetail.Email = Email.Value;
                    memberDetail.PostalCode = PostCode.Value;
                    memberDetail.PhoneNumber = PhoneNumber.Value;
                    memberDetail.MobileNumber = MobileNumber.Value;
                    memberDetail.FirstName = Firstname.Value;
                    memberDetail.LastName = Lastname.Value;
                    memberDetail.Gender = gender;
                    memberDetail.Country = parsedCountry;
                    memberDetail.City = City.Value;
                    memberDetail.PushOptIn = PushOptIn;
                    memberDetail.EmailOptIn = EmailOptIn;
                    // A device entry is attached only when the user turns push on here and OS
                    // notifications are enabled.
                    if (!pushOptIn && PushOptIn && PushNotificationHelper.AreNotificationsEnabled(false))
                    {
                        // Get device id and store it in app state if para..
                        var deviceID = appState.DeviceID;
                        if (String.IsNullOrEmpty(deviceID))
                        {
                            // A new device id is 32 hex digits without hyphens. It is saved to app
                            // state before registration.
                            deviceID = Guid.NewGuid().ToString("N");
                            appState.DeviceID = deviceID;
                            appState.PushOptIn = true;
                            ApplicationStateHelper.SetState(appState);
                            PushNotificationHelper.Register(false);
                        }

                        // Update api member profile with deviceID & notification prefs..
                        if (appState.PushOptIn != PushOptIn)
                        {
                            appState.PushOptIn = PushOptIn;
                            ApplicationStateHelper.SetState(appState);
                        }

                        memberDetail.Devices = new List<MemberProfileDevice>();
                        // Platforms other than iOS and Android are sent as Android.
                        DeviceType deviceType = DeviceType.Android;
                        if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                            deviceType = DeviceType.iOS;
                        else if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android)
                            deviceType = DeviceType.Android;
                        memberDetail.Devices.Add(new MemberProfileDevice()
                        {
                            DeviceId = deviceID,
                            Type = deviceType
                        });
                    }

                    // Writes City and PostalCode for each configured, available address field.
                    SetProfilePerConfig(memberDetail);
                    // The date of birth is set after SetProfilePerConfig, so config handling never
                    // overrides it. If no birth date was loaded, this leaves it empty.
                    memberDetail.DateOfBirth = DateOfBirth.Value == DateTime.MinValue ? (DateTime?)null : DateOfBirth.Value;

                    DataResponse<ServiceResponse> updateResult = await request.UpdateBaseProfileAsync(appState.Token, memberDetail, CancellationSource.Token);
                    if (await VerifyServiceResponse(updateResult))
                    {
                        if (updateResult.ErrorCode == 0)
                        {
                            AnalyticsServiceHelper.TrackApiCall(PageType.EditProfile, ApiEndpoint.UpdateProfile, false, updateResult.ErrorCode, updateResult.StatusCode);

                            // update appState AND inform others of change..
                            if ((memberDetail.FirstName != appState.FirstName) ||
                                (memberDetail.LastName != appState.LastName) ||
                                (memberDetail.MobileNumber != appState.MobileNumber))
                            {
                                appState.FirstName = memberDetail.FirstName;
                                appState.LastName = memberDetail.LastName;
                                appState.MobileNumber = memberDetail.MobileNumber;
                                ApplicationStateHelper.SetState(appState);
                                Xamarin.Forms.MessagingCenter.Send(new MessageCenterData(), "PROFILE_UPDATE");
                            }

                            await PopupMessage.ProfileUpdateSuccess();
                            await BackPreviousPageAsync();
                        }
                        else if (updateResult.ErrorCode == 22072)
                        {
                            // Service error 22072 marks only the mobile field invalid, and the
                            // page stays open.
                            MobileNumber.Error = EditProfilePage.Validation_MobileNumber_Invalid;
                            MobileNumber.IsValid = false;
                        }
                        else if  (updateResult.ErrorCode == 22073)
                        {
                            // Service error 22073 marks only the phone field invalid.
                            PhoneNumber.Error = EditProfilePage.Validation_PhoneNumber_Invalid;
                            PhoneNumber.IsValid = false;
                        }
                        else if (updateResult.ErrorCode == 22075)
                        {
                            // Service error 22075 marks both number fields invalid.
                            MobileNumber.Error = EditProfilePage.Validation_MobileNumber_Invalid;
                            MobileNumber.IsValid = false;
                            PhoneNumber.Error = EditProfilePage.Validation_PhoneNumber_Invalid;
                            PhoneNumber.IsValid = false;
                        }
                        else
                        {
                            // Any other code is tracked and shown in a popup, and the page stays
                            // open.
                            AnalyticsServiceHelper.TrackApiError(PageType.EditProfile, ApiEndpoint.UpdateProfile, updateResult.ErrorCode, updateResult.StatusCode);
                            await PopupMessage.Error(updateResult.ErrorCode, (int)updateResult.StatusCode, PageType.EditProfile, updateResult.ErrorDetail, updateResult.ErrorDescription);
                        }
                    }
                }
            }
            catch (OperationCanceledException) // request timeout..
            {
                // This applies the same timeout rule as loading: a cancellation of its own token
                // ends silently.
                if (!IsDisposed && !(CancellationSource?.IsCancellationRequested ?? false))
                {
                    // Request went too long..
                    NotBusy();
                    await PopupMessage.ConnectionTimeout();
                    await BackPreviousPageAsync();
                }
            }
            catch (ConnectivityException) // No connection..
            {
                // No connection: shows the connection popup and leaves the page.
                await PopupMessage.ConnectionError();
                await BackPreviousPageAsync();
            }
            catch (Exception ex)
            {
                // Other failures are reported and shown, and the page stays open.
                AppCenterHelper.TrackException(ex, PageType.EditProfile);
                await PopupMessage.Error();
            }
            return true;
        }

        /// <summary>
        /// Copies address values only for configured fields named "City" or "PostCode"; other names
        /// are ignored.
        /// </summary>
        private void SetProfilePerConfig(MemberProfile memberDetail)
        {
            foreach (AddressField x in m_AddressFields)
            {
                switch (x.Name)
                {
                    case "City":
                        if (x.Available)
                        {
                            memberDetail.City = City.Value;
                        }
                        break;
                    case "PostCode":
                        if (x.Available)
                        {
                            memberDetail.PostalCode = PostCode.Value;
                        }
                        break;
                }
            }
        }

        public void CheckNotificationStatus()
        {
            // The settings hint shows only when the user opted in but OS notifications are turned
            // off.
            SettingCopyVisible = !PushNotificationHelper.AreNotificationsEnabled(false) && PushOptIn;
        }

        /// <summary>
        /// Opting in registers the device unless it is already registered. Otherwise, opting out
        /// clears the cached push device, and both cases refresh the hint. When registration runs,
        /// the hint is not refreshed here.
        /// </summary>
        private async void UpdateAfterPushOptionChanged()
        {
            if (m_PushOptIn && await RegistrationForPushNotificationRequired())
            {
                RegisterPushNotification();
            }
            else
            {
                if (!m_PushOptIn)
                {
                    DeviceCacheHelper.ClearPushDevice();
                }
                CheckNotificationStatus();
            }
        }

        private void UpdateAfterLocationOptIn()
        {
            // Opting in asks for location permission.
            if (m_LocationOptIn && CheckAndRequestLocationPermission() == Xamarin.Essentials.PermissionStatus.Granted)
            {
            }
        }

        private async Task<bool> RegistrationForPushNotificationRequired()
        {
            // Check its not already registered..
            var appState = ApplicationStateHelper.GetState();
            var device = await DeviceCacheHelper.GetDataAsync();
            // Registration is skipped only when app-state DeviceID, cached Id, LastRegisteredId
            // and PushToken are all non-empty and DeviceID equals Id equals LastRegisteredId. For
            // example, a cached Id that differs from LastRegisteredId requires registration.
            return !(!String.IsNullOrEmpty(appState.DeviceID) && !String.IsNullOrEmpty(device.Id) && !string.IsNullOrEmpty(device.LastRegisteredId) && !String.IsNullOrEmpty(device.PushToken) &&
                appState.DeviceID == device.Id && device.Id == device.LastRegisteredId);
        }

        private void RegisterPushNotification()
        {
            PushNotificationHelper.Register(false);
            // Registers with the push service and then links the device id to the loaded profile.
            PushNotificationHelper.RegisterDeviceID(m_LoadedProfile, PageType.EditProfile);
        }
    }
}
