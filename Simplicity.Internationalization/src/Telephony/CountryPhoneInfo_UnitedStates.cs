/*
 * Splits a North American number into an area code and a category. A leading 0 gives no area code,
 * a leading 1 goes to the service rules, and any other digit takes an AreaCodeLength-digit code.
 * SplitAreaCode then advances position past the code, or sets the category to Unknown.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_UnitedStates: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_UnitedStates(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
			: base(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix, areaCodeLength, mobileAreaCodeLength, minLocalNumberLength, maxLocalNumberLength)
		{
		}

		protected override void SplitAreaCode(string phoneNumber, ref string areaCode, ref int position, ref PhoneNumberCategory category)
		{
			if (phoneNumber.Length > MinLocalNumberLength)
			{
				switch (phoneNumber.Substring(position, 1))
				{
					case "0":	// An area code is not possible.
						{
							areaCode = string.Empty;
							break;
						}
					case "1":	// A Service area code.
						{
							SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					default:
						{
							SplitNANPAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
				}
			}

			if (!string.IsNullOrEmpty(areaCode))
			{
				position += areaCode.Length;
			}
			else
			{
				category = PhoneNumberCategory.Unknown;
			}
		}

		private void SplitNANPAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			string nanpAreaCode = phoneNumber.Substring(position, AreaCodeLength);
			// Needs at least 10 digits from position. The code is taken, but the category stays
			// Unknown, so these numbers are not classified here.
			if ((phoneNumber.Length - position) >= 10)
			{
				areaCode = phoneNumber.Substring(position, AreaCodeLength);
				category = PhoneNumberCategory.Unknown;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitServiceAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			int numbersLeft = phoneNumber.Length - position;
			// Both tests read from the start of the whole string, and the area code is its first
			// four characters whatever position holds. A 1900 code also needs 10 digits left,
			// while 1800 has no length check.
			if (phoneNumber.StartsWith("1900") && (numbersLeft >= 10))
			{	// A Premium rate area code.
				areaCode = phoneNumber.Substring(0, 4);
				category = PhoneNumberCategory.PremiumRate;
			}
			else if(phoneNumber.StartsWith("1800"))
			{	// A Freephone area code.
				areaCode = phoneNumber.Substring(0, 4);
				category = PhoneNumberCategory.FreePhone;
			}
			else
			{
				areaCode = string.Empty;
			}
		}
	}
}
