/*
 * Splits an Indonesian national number into an area code and a category, chosen by the digit at
 * position. A 1 goes to the service rules, 8 to the mobile rule, and 2 to 7 and 9 to the
 * geographic rule; 0 gives no area code. The helpers set areaCode and category without moving
 * position. SplitAreaCode then advances position by the area-code length, or sets the category to
 * Unknown.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_Indonesia: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_Indonesia(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
			: base(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix, areaCodeLength, mobileAreaCodeLength, minLocalNumberLength, maxLocalNumberLength)
		{
		}

		/// <summary>
		/// A number no longer than MinLocalNumberLength bypasses the switch, and areaCode keeps its
		/// incoming value for the check below.
		/// </summary>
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
					case "8":	// A mobile area code.
						{
							SplitMobileAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "2":	// A geographic area code.
					case "3":	// A geographic area code.
					case "4":	// A geographic area code.
					case "5":	// A geographic area code.
					case "6":	// A geographic area code.
					case "7":	// A geographic area code.
					case "9":	// A geographic area code.
						{
							SplitGeographicAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					default:
						{
							areaCode = string.Empty;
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

		private void SplitGeographicAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// A geographic number needs at least 7 digits from position. The prefixes 21, 22, 24,
			// 31 and 61 give a two-digit code, and every other prefix takes AreaCodeLength digits;
			// for example, 2112345678 gives 21.
			string twoDigits = phoneNumber.Substring(position, 2);
			if ((phoneNumber.Length - position) >= 7)
			{
				if ((twoDigits == "21") || (twoDigits == "22") || (twoDigits == "24") || (twoDigits == "31") || (twoDigits == "61"))
				{	// Cut back to two digits.
					areaCode = twoDigits;
				}
				else
				{
					areaCode = phoneNumber.Substring(position, AreaCodeLength);
				}
				category = PhoneNumberCategory.GeographicFixedLine;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitServiceAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// A 13 prefix with at least 5 digits left keeps a two-digit code. Any other 1-led
			// number with 5 or more digits left takes three digits, and those three alone decide
			// the category.
			string serviceCode = phoneNumber.Substring(position, 2);
			int numbersLeft = phoneNumber.Length - position;
			if (serviceCode.Equals("13") && (numbersLeft >= 5))
			{	// An Normal-rate area code.
				areaCode = serviceCode;
				category = PhoneNumberCategory.SpecialService;
			}
			else if(numbersLeft >= 5)
			{	// A local area code.
				areaCode = phoneNumber.Substring(position, 3);
				// An 800 code is FreePhone only with 9 or more digits left, and a shorter 800
				// number falls through to SpecialService. A 177 code is FreePhone at any length
				// that reached this point.
				if (areaCode.Equals("800") && (numbersLeft >= 9))
				{	// A Freephone area code.
					category = PhoneNumberCategory.FreePhone;
				}
				else if (areaCode.Equals("177"))
				{	// A Freephone area code.
					category = PhoneNumberCategory.FreePhone;
				}
				else
				{	// A special service.
					category = PhoneNumberCategory.SpecialService;
				}
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitMobileAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// A mobile number needs at least 9 digits from position and takes MobileAreaCodeLength
			// of them.
			if ((phoneNumber.Length - position) >= 9)
			{
				areaCode = phoneNumber.Substring(position, MobileAreaCodeLength);
				category = PhoneNumberCategory.Mobile;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		public override bool SupportsIsMobileNumber(PhoneNumber phoneNumber)
		{
			return true;
		}
	}
}
