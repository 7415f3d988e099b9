using PriroTix.UI.Core;
using PriroTix.UI.Validations;
using PriroTix.AppResources;
using System.Linq;
using Simplicity.UI.XF;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// Customer number update popup view model. 
    /// </summary>
    public class CustomerNumberUpdatePopupViewModel : BaseProfileViewModel
    {
        private PhoneNumberOption m_MobileNumberOptions;
        private string m_MobileNumberCountryCode;

        public CustomerNumberUpdatePopupViewModel(string mobileNumber)
        {
            // Runs before the number is set; when no default country or no IDD is configured, the
            // country code stays null.
            GetDeafaultCountryCode();

            m_MobileNumber = new ValidatableObject<string>();
            m_MobileNumber.Value = mobileNumber;
            // The number format option is fixed to MobileAU whatever the default country code is.
            MobileNumberOptions = PhoneNumberOption.MobileAU;

            AddValidations();
        }

        /// <summary>
        /// Gets or sets the mobile number country code.
        /// </summary>
        /// <value>The mobile number country code.</value>
        public string MobileNumberCountryCode
        {
            get
            {
                return m_MobileNumberCountryCode;
            }
            set
            {
                m_MobileNumberCountryCode = value;
                OnPropertyChanged(nameof(MobileNumberCountryCode));
            }
        }

        /// <summary>
        /// Gets or sets the mobile number options.
        /// </summary>
        /// <value>The mobile number options.</value>
        public PhoneNumberOption MobileNumberOptions
        {
            get
            {
                return m_MobileNumberOptions;
            }
            set
            {
                m_MobileNumberOptions = value;
                OnPropertyChanged(nameof(MobileNumberOptions));
            }
        }

        /// <summary>
        /// Gets the deafault country code.
        /// </summary>
        private void GetDeafaultCountryCode()
        {
            // Every step is null-conditional, so missing settings, no country list or no default
            // country all leave the code unset instead of throwing.
            var countryCode = Config.AppSettings?.Countries?.FirstOrDefault(x => x.IsDefault)?.IDD;
            if (countryCode.HasValue)
            {
                MobileNumberCountryCode = countryCode.ToString();                
            }
        }

        private void AddValidations()
        {
            m_MobileNumber.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = CheckoutPage.Validation_Mobile_Required,
                ValidationType = ValidationType.Basic
            });

            // Messages come from the checkout page resources, so wording matches the mobile check
            // at checkout.
            m_MobileNumber.Validations.Add(new IsValidPhoneNumberRule
            {
                ValidationMessage = CheckoutPage.Validation_Mobile_Invalid,
                ValidationType = ValidationType.Format
            });
        }
        /// <summary>
        /// Validates the mobile number
        /// </summary>
        /// <returns>True when the input pass validation</returns>
        public bool ValidateMobileNumber()
        {
            // Uses the base class overload with All, running both the required and format rules.
            return ValidateMobileNumber(ValidationType.All);
        }

    }
}
