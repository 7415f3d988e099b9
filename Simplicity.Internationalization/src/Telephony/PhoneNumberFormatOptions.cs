namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// Options for PhoneNumber.ToString(PhoneNumberFormatOptions). A new instance writes the
	/// national digits with no separators.
	/// </summary>
	public class PhoneNumberFormatOptions
	{
		/// <summary>
		/// National or international (Formatting) form.
		/// </summary>
		public PhoneNumberFormat Format { get; set; }
		/// <summary>
		/// Puts a space between the area code and the local number.
		/// </summary>
		public bool SeparateAreaCodeAndLocalNumber { get; set; }
		/// <summary>
		/// Writes the area code of a National number in parentheses, e.g. "(02) 9876 5432".
		/// </summary>
		public bool UseParentehesesForNationalNumberAreaCode { get; set; }
		/// <summary>
		/// Splits the local number into two groups, e.g. "98765432" becomes "9876 5432".
		/// </summary>
		public bool UseLocalNumberGrouping { get; set; }
		/// <summary>
		/// Puts the country's long distance prefix (NddPrefix) before the area code of a National
		/// number, e.g. "02" rather than "2" in Australia.
		/// </summary>
		public bool UseAreaCodePrefixForNationalPhoneNumber { get; set; }
	}
}
