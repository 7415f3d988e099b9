namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// Settings handed to PhoneNumberConfiguration.Configure.
	/// </summary>
	public class PhoneNumberConfigurationOptions
	{
		/// <summary>
		/// Gives a number read without an area code the country code as well (see
		/// CountryPhoneInfo.SplitNormalizedPhoneNumber).
		/// </summary>
		public bool AlwaysIncludeCountryCode { get; set; }
		/// <summary>
		/// Country of numbers read without a country code, and of PhoneNumber instances made with
		/// the parameterless constructor.
		/// </summary>
		public CountryPhoneInfo DefaultCountry { get; set; }
	}
}
