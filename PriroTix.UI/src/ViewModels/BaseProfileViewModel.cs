/*
 * Base view model for profile forms that exposes each form field as a validatable value bound to
 * the UI and raises a property change whenever a field object or flag is replaced. Commands route
 * a validation type to per-field checks, and some checks trim text first. The country picker
 * stores a list index as a string; from it the code finds the country's dialling code, which feeds
 * the phone and mobile checks. Birth day, month and year are checked separately and then combined,
 * with age limits from the app settings. Address fields from the settings decide which fields are
 * shown and which are required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using PriroTix.UI.Validations;
using Xamarin.Essentials;
using Xamarin.Forms;
using Simplicity.Internationalization.Telephony;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Subclasses fill the lists and validatable fields before binding. Validation calls flip
    /// IsValid and Error on the field objects, which the view reads.
    /// </summary>
    public class BaseProfileViewModel : BaseViewModel
    {
        #region

        /// <summary>
        /// Each read of these command properties builds a new Command. The command's argument picks
        /// the kind of check to run.
        /// </summary>
        public ICommand ValidateFirstnameCommand => new Command<ValidationType>((ValidationType arg) => ValidateFirstname(arg));
        public ICommand ValidateLastnameCommand => new Command<ValidationType>((ValidationType arg) => ValidateLastname(arg));
        public ICommand ValidateEmailCommand => new Command<ValidationType>((ValidationType arg) => ValidateEmail(arg));
        public ICommand ValidatePhoneNumberCommand => new Command<ValidationType>((ValidationType arg) => ValidatePhoneNumber(arg));
        public ICommand ValidateMobileNumberCommand => new Command<ValidationType>((ValidationType arg) => ValidateMobileNumber(arg));
        public ICommand ValidatePostCodeCommand => new Command<ValidationType>((ValidationType arg) => ValidatePostCode(arg));
        public ICommand ValidateCountryCommand => new Command<ValidationType>((ValidationType arg) => ValidateCountry(arg));
        public ICommand ValidateGenderCommand => new Command<ValidationType>((ValidationType arg) => ValidateGender(arg));
        public ICommand ValidateCityCommand => new Command<ValidationType>((ValidationType arg) => ValidateCity(arg));
        public ICommand ValidateStateCommand => new Command<ValidationType>((ValidationType arg) => ValidateState(arg));
        /// <summary>
        /// True only when more than one country is offered, so the picker is locked when there is a
        /// single choice.
        /// </summary>
        public bool CountryIsEnabled => m_Countries.Count > 1;
        #endregion

        #region Member Variables
        protected ValidatableObject<string> m_Firstname;
        protected ValidatableObject<string> m_Lastname;
        protected ValidatableObject<string> m_Email;
        protected ValidatableObject<string> m_PhoneNumber;
        protected ValidatableObject<string> m_MobileNumber;
        protected ValidatableObject<string> m_Postcode;
        /// <summary>
        /// Holds the selected index into Countries as a string, not a country code; the value "-1"
        /// is treated as "nothing selected" by the phone checks.
        /// </summary>
        protected ValidatableObject<string> m_Country;
        protected ValidatableObject<string> m_CountryCode;
        protected ValidatableObject<string> m_CountryCodeMobileNumber;
        protected ValidatableObject<DateTime> m_DateOfBirth;
        protected ValidatableObject<string> m_BirthDay;
        protected ValidatableObject<string> m_BirthMonth;
        protected ValidatableObject<string> m_BirthYear;
        protected ValidatableObject<string> m_Gender;
        protected ValidatableObject<string> m_City;
        protected ValidatableObject<string> m_State;
        /// <summary>
        /// Picker entries whose Key is the country code and whose Value is the display name. Their
        /// order defines the index kept in m_Country.
        /// </summary>
        protected List<PickerData> m_Countries;
        protected List<PickerData> m_Genders;
        protected List<PickerData> m_States;
        protected string m_ErrorMessage;
        protected DateTime m_MinDate;
        protected DateTime m_MaxDate;
        protected MemberProfile m_LoadedProfile;
        /// <summary>
        /// Address field settings (Name, Required, Available) that drive the postcode handling.
        /// </summary>
        protected List<AddressField> m_AddressFields;
        protected bool m_UsePostCode;
        protected bool m_UseCity;
        protected bool m_UseState;
        protected string m_CountrySelectedIndex;
        protected bool m_EmailOptIn;
        protected bool m_PushOptIn;
        protected bool m_ShowBirthdayError = false;
        private bool m_SubmitEnabled;
        /// <summary>
        /// Set when the birth year or the full birth date fails only because of the minimum age.
        /// Read by ValidateBirthDate to choose the error text.
        /// </summary>
        private bool m_DateOfBirth_TooYoung;
        #endregion

        #region Public Wrapper Properties
        public ValidatableObject<string> Firstname
        {
            get => m_Firstname;
            set
            {
                m_Firstname = value;
                OnPropertyChanged("Firstname");
            }
        }
        public ValidatableObject<string> Lastname
        {
            get => m_Lastname;
            set
            {
                m_Lastname = value;
                OnPropertyChanged("Lastname");
            }
        }
        public ValidatableObject<string> Email
        {
            get => m_Email;
            set
            {
                m_Email = value;
                OnPropertyChanged("Email");
            }
        }
        public ValidatableObject<string> PhoneNumber
        {
            get => m_PhoneNumber;
            set
            {
                m_PhoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }
        public ValidatableObject<string> MobileNumber
        {
            get => m_MobileNumber;
            set
            {
                m_MobileNumber = value;
                OnPropertyChanged("MobileNumber");
            }
        }
        public ValidatableObject<string> PostCode
        {
            get => m_Postcode;
            set
            {
                m_Postcode = value;
                OnPropertyChanged("PostCode");
                // ShowPostCodeError depends on this field, so it is raised as well.
                OnPropertyChanged("ShowPostCodeError");
            }
        }
        public ValidatableObject<string> Country
        {
            get => m_Country;
            set
            {
                m_Country = value;
                OnPropertyChanged("Country");
                // Replacing the Country object recomputes both dialling-code fields from the
                // selected index. An index that is out of range or not a number gives an empty
                // code.
                CountryCode.Value = GetCountryCodeFromSelectedCounty(m_Country.Value);
                CountryCodeMobileNumber.Value = GetCountryCodeFromSelectedCounty(m_Country.Value);
            }
        }
        public ValidatableObject<string> CountryCode
        {
            get => m_CountryCode;
            set
            {
                m_CountryCode = value;
                OnPropertyChanged("CountryCode");
            }
        }
        public ValidatableObject<string> CountryCodeMobileNumber
        {
            get => m_CountryCodeMobileNumber;
            set
            {
                m_CountryCodeMobileNumber = value;
                OnPropertyChanged("CountryCodeMobileNumber");
            }
        }
        public ValidatableObject<string> City
        {
            get => m_City;
            set
            {
                m_City = value;
                OnPropertyChanged("City");
                OnPropertyChanged("ShowCityError");
            }
        }
        public ValidatableObject<string> State
        {
            get => m_State;
            set
            {
                m_State = value;
                OnPropertyChanged("State");
                OnPropertyChanged("ShowStateError");
            }
        }
        public List<PickerData> States
        {
            get => m_States;
            set
            {
                m_States = value;
                OnPropertyChanged("States");
            }
        }
        public ValidatableObject<DateTime> DateOfBirth
        {
            get => m_DateOfBirth;
            set
            {
                m_DateOfBirth = value;
                OnPropertyChanged("DateOfBirth");
            }
        }
        public ValidatableObject<string> BirthDay
        {
            get => m_BirthDay;
            set
            {
                m_BirthDay = value;
                OnPropertyChanged("BirthDay");
            }
        }
        public ValidatableObject<string> BirthMonth
        {
            get => m_BirthMonth;
            set
            {
                m_BirthMonth = value;
                OnPropertyChanged("BirthMonth");
            }
        }
        public ValidatableObject<string> BirthYear
        {
            get => m_BirthYear;
            set
            {
                m_BirthYear = value;
                OnPropertyChanged("BirthYear");
            }
        }
        public ValidatableObject<string> Gender
        {
            get => m_Gender;
            set
            {
                m_Gender = value;
                OnPropertyChanged("Gender");
            }
        }
        public List<PickerData> Genders
        {
            get => m_Genders;
            set
            {
                m_Genders = value;
                OnPropertyChanged("Genders");
            }
        }
        public bool EmailOptIn
        {
            get => m_EmailOptIn;
            set
            {
                m_EmailOptIn = value;
                OnPropertyChanged("EmailOptIn");
            }
        }
        public string ErrorMessage
        {
            get => m_ErrorMessage;
            set
            {
                m_ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public DateTime MinDate
        {
            get => m_MinDate;
            set
            {
                m_MinDate = value;
                OnPropertyChanged("MinDate");
            }
        }

        public DateTime MaxDate
        {
            get => m_MaxDate;
            set
            {
                m_MaxDate = value;
                OnPropertyChanged("MaxDate");
            }
        }

        public bool UsePostCode
        {
            get => m_UsePostCode;
            set
            {
                m_UsePostCode = value;
                OnPropertyChanged("UsePostCode");
                OnPropertyChanged("ShowPostCodeError");
            }
        }
        public bool UseCity
        {
            get => m_UseCity;
            set
            {
                m_UseCity = value;
                OnPropertyChanged("UseCity");
                OnPropertyChanged("ShowCityError");
            }
        }
        public bool UseState
        {
            get => m_UseState;
            set
            {
                m_UseState = value;
                OnPropertyChanged("UseState");
                OnPropertyChanged("ShowStateError");
            }
        }
        /// <summary>
        /// These errors show only when the field is in use and invalid, so a hidden field never
        /// shows an error.
        /// </summary>
        public bool ShowCityError => (UseCity && City.NotValid);
        public bool ShowStateError => (UseState && State.NotValid);
        public bool ShowPostCodeError => (UsePostCode && PostCode.NotValid);

        public string CountrySelectedIndex
        {
            get => m_CountrySelectedIndex;
            set
            {
                m_CountrySelectedIndex = value;
                OnPropertyChanged("CountrySelectedIndex");
                // Writes the inner value directly, so the Country setter's dialling-code refresh
                // does not run from this path.
                m_Country.Value = CountrySelectedIndex;
            }
        }
        public List<PickerData> Countries
        {
            get => m_Countries;
            set
            {
                m_Countries = value;
                OnPropertyChanged("Countries");
            }
        }
        public bool ShowBirthdayError
        {
            get { return m_ShowBirthdayError; }
            set
            {
                m_ShowBirthdayError = value;
                OnPropertyChanged("ShowBirthdayError");
            }
        }

        public bool SubmitEnabled
        {
            get { return m_SubmitEnabled; }
            set
            {
                m_SubmitEnabled = value;
                OnPropertyChanged("SubmitEnabled");
            }
        }
        #endregion

        #region Internal Helpers
        /// <summary>
        /// Returns the first country flagged IsDefault, or null when the list is null or has none
        /// flagged.
        /// </summary>
        protected Core.Country GetCountry() => Config.AppSettings.Countries?.FirstOrDefault(x => x.IsDefault);

        /// <summary>
        /// Builds gender picker entries from the settings, with each label looked up through the
        /// register page resources by its resource key.
        /// </summary>
        protected List<PickerData> GetGenders()
        {
            List<PickerData> retVal = new List<PickerData>();
            foreach (var item in Config.AppSettings.Genders)
            {
                retVal.Add(new PickerData()
                {
                    Key = item.KeyCode,
                    Value = RegisterPage.ResourceManager.GetString(item.ResourceKey)
                });
            }
            return retVal;
        }

        protected bool ValidateFirstname(ValidationType validationType)
        {
            // Trimming goes through Value before validating, so a name with spaces around it is
            // stored trimmed. A null value stays null.
            Firstname.Value = Firstname.Value?.Trim();
            return m_Firstname.Validate(validationType);
        }

        protected bool ValidateLastname(ValidationType validationType)
        {
            Lastname.Value = Lastname.Value?.Trim();
            return m_Lastname.Validate(validationType);
        }

        protected bool ValidateEmail(ValidationType validationType)
        {
            Email.Value = Email.Value?.Trim();
            return m_Email.Validate(validationType);
        }

        /// <summary>
        /// The base check runs first. The number-format check runs only when it passed and the
        /// Format flag is set.
        /// </summary>
        protected bool ValidatePhoneNumber(ValidationType validationType)
        {
            bool retVal = false;
            retVal = m_PhoneNumber.Validate(validationType);
            if (retVal == true)
            {
                if (validationType.HasFlag(ValidationType.Format))
                {
                    if (Country != null)
                    {
                        // With no selection ("-1") the default country's IDD is used. A null
                        // Country.Value does not equal "-1", so it goes to the lookup, which
                        // returns an empty code.
                        var countryCode = Country.Value != "-1" ? GetCountryCodeFromSelectedCounty(Country.Value) : GetCountry()?.IDD.ToString();
                        // Calls the two-argument overload with the code and the raw number. Its
                        // result replaces the base result.
                        retVal = ValidatePhoneNumber(countryCode, m_PhoneNumber.Value);
                        if (!retVal)
                        {
                            // On success IsValid is left as the base validation set it. Only a
                            // failure is written back here.
                            m_PhoneNumber.Error = EditProfilePage.Validation_PhoneNumber_Invalid;
                            m_PhoneNumber.IsValid = false;
                        }
                    }
                }
            }
            
            return retVal;
        }

        protected bool ValidateCountry(ValidationType validationType)
        {
            return m_Country.Validate(validationType);
        }

        protected bool ValidatePostCode(ValidationType validationType)
        {
            return m_Postcode.Validate(validationType);
        }

        protected bool ValidateCity(ValidationType validationType)
        {
            return m_City.Validate(validationType);
        }

        protected bool ValidateState(ValidationType validationType)
        {
            return m_State.Validate(validationType);
        }


        protected bool ValidateGender(ValidationType validationType)
        {
            return m_Gender.Validate(validationType);
        }


        /// <summary>
        /// Unlike the phone check, this treats a null country value like "-1". It also always
        /// writes the final result to IsValid.
        /// </summary>
        protected bool ValidateMobileNumber(ValidationType validationType)
        {
            bool retVal = false;
            retVal = m_MobileNumber.Validate(validationType);
            if (retVal == true)
            {
                if (validationType.HasFlag(ValidationType.Format))
                {
                    var countryCode = Country?.Value != "-1" && Country?.Value != null ? GetCountryCodeFromSelectedCounty(Country.Value) : GetCountry()?.IDD.ToString();
                    retVal = ValidatePhoneNumber(countryCode, m_MobileNumber.Value);
                    if (!retVal)
                    {
                        m_MobileNumber.Error = EditProfilePage.Validation_MobileNumber_Invalid;
                    }

                }
            }
            m_MobileNumber.IsValid = retVal;
            return retVal;
        }

        /// <summary>
        /// Needs a non-empty integer. When year and month are already marked valid, the upper bound
        /// is that month's real length; otherwise it is 31. Example: year "2000", month "2" gives
        /// 29 days, so day "30" fails and "29" passes.
        /// </summary>
        public bool ValidateBirthDay(ValidationType validationType)
        {
            bool retVal = false;
            if (!string.IsNullOrEmpty(m_BirthDay.Value))
            {
                int i;
                if (int.TryParse(m_BirthDay.Value, out i))
                {
                    // Depends on the year and month IsValid flags from earlier calls, which is why
                    // ValidateDateOfBirth checks year and month before day.
                    if (this.BirthYear.IsValid && this.BirthMonth.IsValid)
                    {
                        try
                        {
                            var maxDayOfMonth = DateTime.DaysInMonth(int.Parse(m_BirthYear.Value), int.Parse(m_BirthMonth.Value));
                            retVal = int.Parse(m_BirthDay.Value) > 0 && int.Parse(m_BirthDay.Value) <= maxDayOfMonth;
                        }
                        catch
                        {
                            // DaysInMonth throws for a year outside 1 to 9999, and int.Parse
                            // throws for text it cannot read. Either way the bound falls back to
                            // 31.
                            retVal = int.Parse(m_BirthDay.Value) > 0 && int.Parse(m_BirthDay.Value) <= 31;
                        }
                    }
                    else
                    {
                        retVal = int.Parse(m_BirthDay.Value) > 0 && int.Parse(m_BirthDay.Value) <= 31;
                    }


                }
            }
            // A non-empty placeholder error marks the part as invalid. The message the user sees
            // is set on DateOfBirth.
            BirthDay.Error = retVal ? string.Empty : "Error";

            BirthDay.IsValid = retVal;
            ShowDateError();
            return retVal;
        }

        public bool ValidateBirthMonth(ValidationType validationType)
        {
            bool retVal;
            int i;

            // Accepts only integers 1 to 12. Empty or non-numeric text fails.
            retVal = !string.IsNullOrEmpty(m_BirthMonth.Value) && int.TryParse(m_BirthMonth.Value, out i) && i > 0 && i < 13;
            BirthMonth.Error = retVal ? string.Empty : "Error";

            BirthMonth.IsValid = retVal;
            ShowDateError();
            return retVal;
        }

        public bool ValidateBirthYear(ValidationType validationType)
        {
            // Reset on every year check so an earlier "too young" result does not remain.
            m_DateOfBirth_TooYoung = false;
            int birthYear = 0;
            bool retVal = !string.IsNullOrEmpty(m_BirthYear.Value) && int.TryParse(m_BirthYear.Value, out birthYear);
            if (retVal)
            {
                // The age is a rough calendar-year difference, so a person whose birthday is later
                // this year is counted a year older here. ValidateDateOfBirth makes the exact
                // check.
                int age = this.GetAge(birthYear);
                // Example: with MinimumAge 18, a year that gives age 17 fails and sets the
                // too-young flag. A year that gives age 121 fails without setting it.
                retVal = age >= Config.AppSettings.MinimumAge && age <= 120;
                if (!retVal)
                {
                    if (age < Config.AppSettings.MinimumAge) { m_DateOfBirth_TooYoung = true; }
                }
            }
            BirthYear.Error = retVal ? string.Empty : "Error";

            BirthYear.IsValid = retVal;
            ShowDateError();
            return retVal;
        }

        /// <summary>
        /// Sets the combined date message to the generic invalid text when any part is invalid and
        /// clears it otherwise. DateOfBirth.IsValid is left false here until ValidateDateOfBirth
        /// assigns the final result.
        /// </summary>
        protected void ShowDateError()
        {
            if (BirthDay.NotValid || BirthMonth.NotValid || BirthYear.NotValid)
            {
                this.DateOfBirth.IsValid = false;
                this.DateOfBirth.Error = RegisterPage.Validation_DOB_Invalid;
            }
            else
            {
                this.DateOfBirth.IsValid = false;
                this.DateOfBirth.Error = string.Empty;
            }
        }

        /// <summary>
        /// The order matters: year, then month, then day, so the day check sees fresh year and
        /// month flags. The DateTime is built only when all three pass.
        /// </summary>
        protected bool ValidateDateOfBirth(ValidationType validationType)
        {
            bool retVal = false;
            bool isYearValid = ValidateBirthYear(validationType);
            bool isMonthValid = ValidateBirthMonth(validationType);
            bool isDayValid = ValidateBirthDay(validationType);
            if (isYearValid && isMonthValid && isDayValid)
            {
                DateOfBirth.Value = new DateTime(int.Parse(BirthYear.Value), int.Parse(BirthMonth.Value), int.Parse(BirthDay.Value));
                retVal = DateOfBirth.Validate(validationType);
                if (retVal)
                {
                    // This exact elapsed-time check catches birthdays that pass the year check but
                    // have not yet reached the minimum age this year.
                    retVal = IsValidMinimumAge(DateOfBirth.Value);
                    if (!retVal)
                    {
                        m_DateOfBirth_TooYoung = true;
                    }
                }
            }

            DateOfBirth.IsValid = retVal;
            return retVal;
        }


        /// <summary>
        /// Converts the elapsed days to years by dividing by 365.2425, the mean Gregorian year.
        /// Example: 6574 days / 365.2425 ≈ 17.999, which fails a minimum age of 18.
        /// </summary>
        private bool IsValidMinimumAge(DateTime birthDate)
        {
            TimeSpan ts = DateTime.Now - birthDate;
            var DaysInFourYearAverage = 365.2425;
            double differenceInYears = ts.TotalDays / DaysInFourYearAverage;
            return differenceInYears >= Config.AppSettings.MinimumAge;
        }

        /// <summary>
        /// Adds one result per required address field. Only "PostCode" is handled, and other names
        /// add nothing, so callers can AND the list with their other checks.
        /// </summary>
        protected void ValidatePerConfig(List<bool> validationCollection)
        {
            foreach (var item in m_AddressFields)
            {
                switch (item.Name)
                {
                    case "PostCode":
                        if (item.Required)
                            validationCollection.Add(ValidatePostCode(ValidationType.Basic));
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the backing field directly, so no change notification for UsePostCode or
        /// ShowPostCodeError is raised from here. Other field names are ignored.
        /// </summary>
        protected void AddValidationsPerConfig()
        {
            foreach (var item in m_AddressFields)
            {
                switch (item.Name)
                {
                    case "PostCode":
                        m_UsePostCode = item.Available;
                        break;

                }
            }
        }

        /// <summary>
        /// Keeps the settings order, which the index-based selection in m_Country relies on.
        /// </summary>
        protected List<PickerData> GetCountries()
        {
            List<PickerData> retVal = new List<PickerData>();
            foreach (var item in Config.AppSettings.Countries)
            {
                retVal.Add(new PickerData()
                {
                    Key = item.CountryCode,
                    Value = item.Name
                });
            }
            return retVal;
        }

        /// <summary>
        /// Parses the index, checks it against Countries, takes that entry's code, and scans the
        /// settings for a matching country to return its IDD as text. If several match, the last
        /// one wins. Example: "1" where Countries[1].Key matches a country with IDD 44 returns
        /// "44"; "-1" or "abc" returns an empty string.
        /// </summary>
        protected string GetCountryCodeFromSelectedCounty(string selectedCountry)
        {
            string retVal = string.Empty;
            if (int.TryParse(selectedCountry, out int index) && index >= 0 && this.Countries.Count > index)
            {
                var parsedCountry = this.Countries[int.Parse(selectedCountry)].Key;

                if(!string.IsNullOrEmpty(parsedCountry))
                {
                    Config.AppSettings.Countries.ForEach(item =>
                    {
                        if(item.CountryCode == parsedCountry )
                        {
                            retVal = item.IDD.ToString();
                        }
                    });
                }
            }
           
            return retVal;
        }

        /// <summary>
        /// Uses the telephony library's parse for the given country. It returns false for an empty
        /// number or when the library cannot tell mobile numbers apart for that country.
        /// </summary>
        protected bool IsMobileNumber(string countryCode, string number)
        {
            bool bRetVal = false;
            CountryPhoneInfo countryPhoneInfo = null;
            if(!string.IsNullOrEmpty(number))
            {
                countryPhoneInfo = CountryPhoneInfo.FromCountryCode(countryCode);
                PhoneNumber phoneNumber = new PhoneNumber(countryPhoneInfo, number);

                if (phoneNumber.SupportsIsMobileNumber())
                {
                    bRetVal = phoneNumber.IsMobileNumber();
                }
                else
                {
                    bRetVal = false;
                }
            }
            
            return bRetVal;
        }

        /// <summary>
        /// Puts a leading zero on the national form. Example: area code "12" with local "345678"
        /// gives "012345678", and an area code already starting with "0" is kept as is. An empty
        /// local number with no leading zero gives an empty string.
        /// </summary>
        protected string GetAreaCodeAndLocalNumber(PhoneNumber input)
        {
            string retVal = string.Empty;
            if(input != null)
            {
                if(input.AreaCode.StartsWith("0"))
                {
                    retVal = string.Format("{0}{1}", input.AreaCode, input.LocalNumber);
                }
                else if(!string.IsNullOrEmpty(input.LocalNumber))
                {
                    retVal = string.Format("0{0}{1}", input.AreaCode, input.LocalNumber);
                }
            }
         
            return retVal;
        }

        /// <summary>
        /// Returns an empty string when either input is empty. Otherwise it returns the local part
        /// as the telephony library parses it.
        /// </summary>
        protected string GetLocalNumber(string countryCode, string number)
        {
            string retVal = string.Empty;
            if (!string.IsNullOrEmpty(countryCode) && !string.IsNullOrEmpty(number))
            {
                CountryPhoneInfo countryPhoneInfo = CountryPhoneInfo.FromCountryCode(countryCode);
                PhoneNumber phoneNumber = new PhoneNumber(countryPhoneInfo, number);
                retVal = phoneNumber.LocalNumber;
            }
          
            return retVal;
        }

        /// <summary>
        /// Year difference only; month and day are ignored.
        /// </summary>
        protected int GetAge(int birthYear)
        {
            return DateTime.Today.Year - birthYear;
        }

        /// <summary>
        /// Public entry point for the whole birth date. It runs the full date validation and then
        /// picks the message: the minimum-age text, formatted with the configured age, when the
        /// too-young flag is set, or else the generic invalid text if no message is present yet.
        /// </summary>
        public bool ValidateBirthDate()
        {
            bool retVal = true;
            bool bDateIsValid = false;

            List<bool> validationCollection = new List<bool>();
            validationCollection.Add(ValidateDateOfBirth(ValidationType.Basic));

            // True only when every collected result passed. The list holds a single entry here.
            bDateIsValid = !validationCollection.Any(x => x == false);
            if (!bDateIsValid)
            {
                if (m_DateOfBirth_TooYoung)
                {
                    DateOfBirth.Error = string.Format(RegisterPage.Validation_DOB_MinimumAge_Invalid, Config.AppSettings.MinimumAge);
                }

                if (string.IsNullOrEmpty(DateOfBirth.Error))
                {
                    DateOfBirth.Error = RegisterPage.Validation_DOB_Invalid;
                }

            }

            // Drives the birthday error display in the view and mirrors the returned result.
            ShowBirthdayError = !bDateIsValid;
            return bDateIsValid;
        }
        #endregion
    }
}
