/*
 * Splits a South Korean national number into an area code and a category, chosen by the digit at
 * position. A 1 goes to the mobile rule and 7 and 8 to the service rule. A 5 goes to the service
 * rule when followed by 0 and to the geographic rule otherwise, and 2, 3, 4 and 6 go to the
 * geographic rule. A 0, a 9 or anything else gives no area code. The helpers set areaCode and
 * category; SplitAreaCode then advances position or sets the category to Unknown.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_SouthKorea: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_SouthKorea(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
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
					case "9":	// An area code is not possible.
						{
							areaCode = string.Empty;
							break;
						}
					case "1":	// A mobile area code.
						{
							SplitMobileAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "7":	// A service area code.
					case "8":	// A service area code.
						{
							SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							break;
						}
					case "5":
						{
							if (phoneNumber.Substring(position, 2).Equals("50"))
							{	// A service area code.
								SplitServiceAreaCode(phoneNumber, ref areaCode, position, ref category);
							}
							else
							{	// A geographic area code.
								SplitGeographicAreaCode(phoneNumber, ref areaCode, position, ref category);
							}
							break;
						}
					case "2":	// A geographic area code.
					case "3":	// A geographic area code.
					case "4":	// A geographic area code.
					case "6":	// A geographic area code.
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
			// A geographic code takes AreaCodeLength digits and needs at least 8 digits from
			// position. A 2-led code is cut to the single digit 2, so 212345678 gives 2 and
			// position moves by one.
			string geoCode = phoneNumber.Substring(position, AreaCodeLength);
			if ((phoneNumber.Length - position) >= 8)
			{
				if (geoCode.StartsWith("2"))
				{
					areaCode = geoCode.Substring(0, 1);
				}
				else
				{
					areaCode = geoCode;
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
			// A service code is AreaCodeLength digits with at least 8 digits left. Only a code
			// equal to 80 is FreePhone, so that result requires an AreaCodeLength of 2.
			if ((phoneNumber.Length - position) >= 8)
			{
				areaCode = phoneNumber.Substring(position, AreaCodeLength);
				if (areaCode.Equals("80"))
				{	// A freephone area code.
					category = PhoneNumberCategory.FreePhone;
				}
				else
				{	// A Service area code.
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
