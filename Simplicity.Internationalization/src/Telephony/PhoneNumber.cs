using System;
using System.Text;

namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// A phone number read with one country's dialling rules into its country code, area code,
	/// local number and category. The splitting itself is done by
	/// CountryPhoneInfo.SplitNormalizedPhoneNumber and the country overrides.
	/// </summary>
	public class PhoneNumber
	{
		private static CountryPhoneInfo m_DefaultCountry = Countries.Unknown;
		private CountryPhoneInfo m_GivenCountry;
		private CountryPhoneInfo m_CountryPhoneInfo;
		private string m_Number;
		private string m_CountryCode = string.Empty;
		private string m_AreaCode = string.Empty;
		private string m_LocalNumber = string.Empty;
		private PhoneNumberCategory m_Category = PhoneNumberCategory.Unknown;

		/// <summary>
		/// A number read later by Init, with the rules of DefaultCountry.
		/// </summary>
		public PhoneNumber()
		{
		}
		/// <summary>
		/// Reads number with the rules of countryPhoneInfo (DefaultCountry when null).
		/// </summary>
		public PhoneNumber(CountryPhoneInfo countryPhoneInfo, string number)
		{
			m_GivenCountry = countryPhoneInfo;
			Init(number);
		}
		/// <summary>
		/// Country of numbers read without a country code; set by PhoneNumberConfiguration.Configure.
		/// Countries.Unknown until then.
		/// </summary>
		public static CountryPhoneInfo DefaultCountry
		{
			get { return m_DefaultCountry; }
			internal set { m_DefaultCountry = value; }
		}
		/// <summary>
		/// The rules the number was read with: the given country, or the one its "+" or IDD
		/// prefixed country code names.
		/// </summary>
		public CountryPhoneInfo CountryPhoneInfo
		{
			get { return m_CountryPhoneInfo ?? m_GivenCountry ?? DefaultCountry; }
		}
		/// <summary>
		/// Calling code without "+", e.g. "61"; empty when the number carries none and the rules
		/// add none.
		/// </summary>
		public string CountryCode
		{
			get { return m_CountryCode; }
		}
		/// <summary>
		/// Area code without the long distance prefix; empty when none was found.
		/// </summary>
		public string AreaCode
		{
			get { return m_AreaCode; }
		}
		/// <summary>
		/// The digits after the area code.
		/// </summary>
		public string LocalNumber
		{
			get { return m_LocalNumber; }
		}
		/// <summary>
		/// Kind of number the country rules found.
		/// </summary>
		public PhoneNumberCategory Category
		{
			get { return m_Category; }
		}
		/// <summary>
		/// Reads number afresh. Spaces, dashes, dots, slashes and parentheses are ignored; a leading
		/// "+" or the country's IDD prefix means a country code follows. Any other character, an
		/// empty number or an unknown country code leaves every part empty, so IsValid refuses it.
		/// </summary>
		public void Init(string number)
		{
			m_Number = number;
			m_CountryCode = string.Empty;
			m_AreaCode = string.Empty;
			m_LocalNumber = string.Empty;
			m_Category = PhoneNumberCategory.Unknown;
			m_CountryPhoneInfo = m_GivenCountry ?? DefaultCountry;

			bool international;
			string digits = Normalize(number, out international);
			if (String.IsNullOrEmpty(digits))
				return;
			if (!international && !String.IsNullOrEmpty(m_CountryPhoneInfo.IddPrefix) && digits.StartsWith(m_CountryPhoneInfo.IddPrefix))
			{
				digits = digits.Substring(m_CountryPhoneInfo.IddPrefix.Length);
				international = true;
			}
			if (international)
			{
				// The given country is kept when the number is one of its own; otherwise the
				// country code picks the rules.
				if (m_CountryPhoneInfo.Country == Country.Unknown || !digits.StartsWith(m_CountryPhoneInfo.CountryCode))
					m_CountryPhoneInfo = CountryPhoneInfo.FromCountryCode(digits);
				if (m_CountryPhoneInfo.Country == Country.Unknown || digits.Length <= m_CountryPhoneInfo.CountryCode.Length)
					return;
				digits = digits.Substring(m_CountryPhoneInfo.CountryCode.Length);
			}
			m_CountryPhoneInfo.SplitNormalizedPhoneNumber(digits, international, ref m_CountryCode, ref m_AreaCode, ref m_LocalNumber, ref m_Category);
		}
		/// <summary>
		/// Whether the country's rules can tell a mobile number from others.
		/// </summary>
		public bool SupportsIsMobileNumber()
		{
			return CountryPhoneInfo.SupportsIsMobileNumber(this);
		}
		/// <summary>
		/// Whether the country's rules class this number as a mobile number.
		/// </summary>
		public bool IsMobileNumber()
		{
			return CountryPhoneInfo.IsMobileNumber(this);
		}
		/// <summary>
		/// Writes the number as options say, e.g. National "0412 345 678" or Formatting
		/// "+61 412 345 678". A number that could not be read is returned as it was given.
		/// </summary>
		public string ToString(PhoneNumberFormatOptions options)
		{
			if (String.IsNullOrEmpty(m_LocalNumber))
				return m_Number ?? string.Empty;
			options = options ?? new PhoneNumberFormatOptions();
			var text = new StringBuilder();
			bool international = options.Format == PhoneNumberFormat.Formatting && !String.IsNullOrEmpty(m_CountryCode);
			if (international)
				text.Append('+').Append(m_CountryCode).Append(' ');
			if (!String.IsNullOrEmpty(m_AreaCode))
			{
				string areaCode = m_AreaCode;
				if (!international && options.UseAreaCodePrefixForNationalPhoneNumber)
					areaCode = CountryPhoneInfo.NddPrefix + areaCode;
				if (!international && options.UseParentehesesForNationalNumberAreaCode)
					areaCode = "(" + areaCode + ")";
				text.Append(areaCode);
				if (options.SeparateAreaCodeAndLocalNumber)
					text.Append(' ');
			}
			if (options.UseLocalNumberGrouping && m_LocalNumber.Length > 4)
				text.Append(m_LocalNumber, 0, m_LocalNumber.Length / 2).Append(' ').Append(m_LocalNumber.Substring(m_LocalNumber.Length / 2));
			else
				text.Append(m_LocalNumber);
			return text.ToString();
		}
		/// <summary>
		/// Returns the digits of number, or null when it holds anything but digits, separators and
		/// a leading "+".
		/// </summary>
		private static string Normalize(string number, out bool international)
		{
			international = false;
			if (number == null)
				return null;
			number = number.Trim();
			if (number.StartsWith("+"))
			{
				international = true;
				number = number.Substring(1);
			}
			var digits = new StringBuilder();
			foreach (char c in number)
			{
				if (c >= '0' && c <= '9')
					digits.Append(c);
				else if (" -./()".IndexOf(c) < 0)
					return null;
			}
			return digits.ToString();
		}
	}
}
