/*
 * Splits a New Zealand national number into an area code and a category, chosen by the digit at
 * position. A 2 goes to the mobile rule and 5 and 8 to the service rule. A 9 goes to the service
 * rule when followed by 0 and to the geographic rule otherwise, and 3, 4, 6 and 7 go to the
 * geographic rule. A 0, a 1 or anything else gives no area code. The helpers set areaCode and
 * category; SplitAreaCode then advances position or sets the category to Unknown.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_NewZealand: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_NewZealand(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
			: base(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix, areaCodeLength, mobileAreaCodeLength, minLocalNumberLength, maxLocalNumberLength)
		{
		}

		protected override void SplitAreaCode(string phoneNumber, ref string areaCode, ref int position, ref PhoneNumberCategory category)
		{
			// A number no longer than MinLocalNumberLength skips the switch, so areaCode keeps
			// whatever value the caller passed.
			if (phoneNumber.Length > MinLocalNumberLength)
			{
				switch (phoneNumber.Substring(position, 1))
				{
					case "0":	// An area code is not possible.
					case "1":	// Gazetted for future use.
						{
							areaCode = string.Empty;
							break;
						}
					case "2":	// A mobile area code.
						{
							SplitMobileAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "5":	// A Freephone area code.
					case "8":	// A Freephone area code.
						{
							SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "9":
						{
							// A leading 9 needs a second digit to decide: 90 is premium rate, and
							// any other 9x is geographic.
							if (phoneNumber.Substring(position, 2).Equals("90"))
							{	// A Premium Rate area code.
								SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							}
							else
							{	// A geographic area code.
								SplitGeographicAreaCode(phoneNumber, ref areaCode, position, ref category);
							}
							break;
						}
					case "3":	// A geographic area code.
					case "4":	// A geographic area code.
					case "6":	// A geographic area code.
					case "7":	// A geographic area code.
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
			// At least AreaCodeLength + 7 digits must remain from position, and the category is
			// set only when an area code was taken.
			if ((phoneNumber.Length - position) >= (AreaCodeLength + 7))
			{
				areaCode = phoneNumber.Substring(position, AreaCodeLength);
			}
			else
			{
				areaCode = string.Empty;
			}
			if (!string.IsNullOrEmpty(areaCode))
			{
				category = PhoneNumberCategory.GeographicFixedLine;
			}
		}

		private void SplitServiceAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			string service = phoneNumber.Substring(position, 1);
			int numbersLeft = phoneNumber.Length - position;
			
			// Freephone codes are three digits: a 5-led number needs 9 digits left, and an 8-led
			// number needs 8.
			if (service.Equals("5") && (numbersLeft >= 9))
			{	// A Freephone area code.
				areaCode = phoneNumber.Substring(position, 3);
				category = PhoneNumberCategory.FreePhone;
			}
			else if (service.Equals("8") && (numbersLeft >= 8))
			{	// A Freephone area code.
				areaCode = phoneNumber.Substring(position, 3);
				category = PhoneNumberCategory.FreePhone;
			}
			else
			{
				service = phoneNumber.Substring(position, 2);
				// An 8-led number reaches this point only when fewer than 8 digits remain, so 83
				// is SpecialService only with 5 to 7 digits. A 90 prefix needs 8 digits to become
				// PremiumRate.
				if (service.Equals("83") && (numbersLeft >= 5))
				{	// A Service area code.
					areaCode = phoneNumber.Substring(position, 3);
					category = PhoneNumberCategory.SpecialService;
				}
				else if (service.Equals("90") && (numbersLeft >= 8))
				{	// A Premium rates area code.
					areaCode = phoneNumber.Substring(position, 3);
					category = PhoneNumberCategory.PremiumRate;
				}
				else
				{
					areaCode = string.Empty;
				}
			}
		}

		private void SplitMobileAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			// The mobile area code is the first MobileAreaCodeLength digits. The codes 21, 24, 26
			// and 29 accept a shorter number, needing 6 digits from position, while other codes
			// need 7.
			string mobileAreaCode = phoneNumber.Substring(position, MobileAreaCodeLength);
			if ((mobileAreaCode == "21") || (mobileAreaCode == "24") || (mobileAreaCode == "26") || (mobileAreaCode == "29"))
			{
				if ((phoneNumber.Length - position) >= 6)
				{
					areaCode = mobileAreaCode;
				}
				else
				{ 
					areaCode = string.Empty;
				}
			}
			else if ((phoneNumber.Length - position) >= 7)
			{
				areaCode = mobileAreaCode;
			}
			else
			{
				areaCode = string.Empty;
			}
			// The category becomes Mobile only when a length check passed; otherwise it is left
			// for SplitAreaCode to reset to Unknown.
			if (!string.IsNullOrEmpty(areaCode))
			{
				category = PhoneNumberCategory.Mobile;
			}
		}

		public override bool SupportsIsMobileNumber(PhoneNumber phoneNumber)
		{
			return true;
		}
	}
}
