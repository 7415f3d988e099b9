/*
 * Splits an Australian national number into an area code and a category, chosen by the digit at
 * position. A 1 goes to the service rules, 4 and 5 to the mobile rule, and 2, 3, 7 and 8 to the
 * geographic rule; 0, 6, 9 or anything else yields no area code. The helpers only fill areaCode
 * and category. SplitAreaCode then moves position past the area code, or sets the category to
 * Unknown when none was found.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_Australia: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_Australia(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
			: base(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix, areaCodeLength, mobileAreaCodeLength, minLocalNumberLength, maxLocalNumberLength)
		{
		}

		/// <summary>
		/// A number no longer than MinLocalNumberLength skips the switch, so areaCode keeps the
		/// value passed in and the check below acts on that value.
		/// </summary>
		protected override void SplitAreaCode(string phoneNumber, ref string areaCode, ref int position, ref PhoneNumberCategory category)
		{
			if (phoneNumber.Length > MinLocalNumberLength)
			{
				switch (phoneNumber.Substring(position, 1))
				{
					case "0":	// An area code is not possible.
					case "6":	// Not Assigned.
					case "9":	// Not Assigned.
						{
							areaCode = string.Empty;
							break;
						}
					case "1":	// A Service area code.
						{
							SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "4":	// A mobile area code.
					case "5":	// A mobile area code.
						{
							SplitMobileAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "2":	// A geographic area code.
					case "3":	// A geographic area code.
					case "7":	// A geographic area code.
					case "8":	// A geographic area code.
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

			// The helpers take position by value, so this is the only place the cursor moves. For
			// example, 1300123456 read from position 0 gives 1300 and leaves position at 4.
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
			// At least AreaCodeLength + 8 digits must remain from position; if AreaCodeLength were
			// 1, a nine-digit remainder would be needed.
			if ((phoneNumber.Length - position) >= (AreaCodeLength + 8))
			{
				areaCode = phoneNumber.Substring(position, AreaCodeLength);
				category = PhoneNumberCategory.GeographicFixedLine;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitServiceAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// The first three digits pick the rule, and each rule needs its own count of digits
			// left: 130 needs 6, 180 needs 7, 190 needs 10, and any other 1-led number needs 5.
			string service = phoneNumber.Substring(position, 3);
			int numbersLeft = phoneNumber.Length - position;
			if (service.Equals("130") && (numbersLeft >= 6))
			{	// A Local Rate area code.
				areaCode = phoneNumber.Substring(position, 4);
				category = PhoneNumberCategory.NonGeographicLocalRate;
			}
			else if (service.Equals("180") && (numbersLeft >= 7))
			{	// A Freephone area code.
				areaCode = phoneNumber.Substring(position, 4);
				category = PhoneNumberCategory.FreePhone;
			}
			else if (service.Equals("190") && (numbersLeft >= 10))
			{	// A Premium Rate area code.
				areaCode = phoneNumber.Substring(position, 4);
				category = PhoneNumberCategory.PremiumRate;
			}
			else if (numbersLeft >= 5)
			{	// A Service area code.
				// This fallback catches 1-led numbers that matched no rule above, including 130,
				// 180 or 190 numbers too short for their own rule. For example, 131234 gives the
				// two-digit code 13.
				areaCode = phoneNumber.Substring(position, 2);
				category = PhoneNumberCategory.SpecialService;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitMobileAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// A mobile number needs at least 8 digits from position; the area code is the first
			// MobileAreaCodeLength of them.
			if ((phoneNumber.Length - position) >= 8)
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
