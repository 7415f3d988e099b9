using System.Runtime.CompilerServices;
using Simplicity.Internationalization.Telephony;
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// An <see cref="Entry"/> for a phone number that judges what is typed: IsValid is true for
    /// an empty box or a number that is valid in its country and of a kind Options accepts. The
    /// country is that of CountryCode (e.g. "61"), else Australia when Options says so, else the
    /// default country.
    /// </summary>
    public class PhoneNumberEntry : Entry
    {
        public static readonly BindableProperty CountryCodeProperty = BindableProperty.Create(
            propertyName: nameof(CountryCode),
            returnType: typeof(string),
            declaringType: typeof(PhoneNumberEntry),
            defaultValue: null);

        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(
            propertyName: nameof(Options),
            returnType: typeof(PhoneNumberOption),
            declaringType: typeof(PhoneNumberEntry),
            defaultValue: PhoneNumberOption.None);

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumberEntry"/> class.
        /// </summary>
        public PhoneNumberEntry()
        {
            Keyboard = Keyboard.Telephone;
        }

        public string CountryCode
        {
            get { return (string)GetValue(CountryCodeProperty); }
            set { SetValue(CountryCodeProperty, value); }
        }

        public PhoneNumberOption Options
        {
            get { return (PhoneNumberOption)GetValue(OptionsProperty); }
            set { SetValue(OptionsProperty, value); }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TextProperty.PropertyName || propertyName == CountryCodeProperty.PropertyName || propertyName == OptionsProperty.PropertyName)
            {
                var isValid = IsValidNumber(Text);
                if (IsValid != isValid)
                    IsValid = isValid;
            }
        }

        private bool IsValidNumber(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return true;

            var country = !string.IsNullOrEmpty(CountryCode) ? CountryPhoneInfo.FromCountryCode(CountryCode)
                : Options.HasFlag(PhoneNumberOption.Australia) ? Countries.Australia
                : PhoneNumber.DefaultCountry;

            var number = new PhoneNumber(country, text);
            if (number.CountryPhoneInfo.Country != country.Country && !Options.HasFlag(PhoneNumberOption.International))
                return false;

            if (!number.CountryPhoneInfo.IsValid(number))
                return false;

            var acceptsMobile = Options.HasFlag(PhoneNumberOption.Mobile);
            var acceptsFixed = Options.HasFlag(PhoneNumberOption.Fixed);
            if (acceptsMobile == acceptsFixed || !number.SupportsIsMobileNumber())
                return true;

            return number.IsMobileNumber() ? acceptsMobile : acceptsFixed;
        }
    }
}
