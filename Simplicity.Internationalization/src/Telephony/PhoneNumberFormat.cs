namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// How PhoneNumber.ToString(PhoneNumberFormatOptions) writes a number.
	/// </summary>
	public enum PhoneNumberFormat
	{
		/// <summary>
		/// As dialled inside the country: area code and local number, no country code.
		/// </summary>
		National,
		/// <summary>
		/// Written for any caller: "+", the country code, then area code and local number. A
		/// number without a country code is written as National.
		/// </summary>
		Formatting
	}
}
