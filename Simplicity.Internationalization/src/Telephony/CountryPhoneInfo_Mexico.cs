/*
 * Splits a Mexican national number into a three-digit area code and a category, and adds
 * Mexico-specific validation. A 0 as the second digit sends the number to the non-geographic rules
 * before the first digit is examined. Otherwise a first digit of 2 to 9 is geographic, and 0 or 1
 * gives no area code. The helpers set areaCode and category, and SplitAreaCode then moves position
 * past the code or sets the category to Unknown.
 */
using System;

namespace Simplicity.Internationalization.Telephony
{
	public class CountryPhoneInfo_Mexico: CountryPhoneInfo
	{
		protected internal CountryPhoneInfo_Mexico(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength)
			: base(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix, areaCodeLength, mobileAreaCodeLength, minLocalNumberLength, maxLocalNumberLength)
		{
		}

		protected override void SplitAreaCode(string phoneNumber, ref string areaCode, ref int position, ref PhoneNumberCategory category)
		{
			if (phoneNumber.Length > MinLocalNumberLength)
			{
				// This test runs before the switch, so even a leading 0 or 1 is treated as
				// non-geographic when a 0 follows it. For example, a 10-digit number starting 100
				// reaches the default SpecialService branch.
				if (phoneNumber.Substring(position + 1, 1) == "0")
				{	// The second digit is a 0, this is always a non-geographic area code.
					SplitNonGeographicAreaCode(phoneNumber, ref areaCode, position, ref category);
				}
				else
				{
					switch (phoneNumber.Substring(position, 1))
					{
						case "0":	// An area code is not possible.
						case "1":	// An area code is not possible.
							{
								areaCode = string.Empty;
								break;
							}
						case "2":	// A geographic area code.
						case "3":	// A geographic area code.
						case "4":	// A geographic area code.
						case "5":	// A geographic area code.
						case "6":	// A geographic area code.
						case "7":	// A geographic area code.
						case "8":	// A geographic area code.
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
			// A geographic code is three digits and needs at least 10 digits from position.
			if ((phoneNumber.Length - position) >= 10)
			{
				areaCode = phoneNumber.Substring(position, 3);
				category = PhoneNumberCategory.GeographicFixedLine;
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		private void SplitNonGeographicAreaCode(string phoneNumber, ref string areaCode, int position, ref PhoneNumberCategory category)
		{
			string serviceNumber = phoneNumber.Substring(position, 3);
			// Every non-geographic code is the first three digits and needs at least 10 digits;
			// only the category differs, and any unlisted code counts as SpecialService.
			if ((phoneNumber.Length - position) >= 10)
			{
				switch (serviceNumber)
				{
					case "200":
					case "201":
						{	// A Service.
							areaCode = serviceNumber;
							category = PhoneNumberCategory.SpecialService;
							break;
						}
					case "300":
					case "500":
						{	// A premium/service.
							areaCode = serviceNumber;
							category = PhoneNumberCategory.SharedCharge;
							break;
						}
					case "800":
						{	// Freephone.
							areaCode = serviceNumber;
							category = PhoneNumberCategory.FreePhone;
							break;
						}
					case "900":
						{	// Premium Rate.
							areaCode = serviceNumber;
							category = PhoneNumberCategory.PremiumRate;
							break;
						}
					default:
						{	// Assume a special service.
							areaCode = serviceNumber;
							category = PhoneNumberCategory.SpecialService;
							break;
						}
				}
			}
			else
			{
				areaCode = string.Empty;
			}
		}

		/// <summary>
		/// Returns false for null, or for a number whose country code is set and differs from
		/// CountryCode.
		/// </summary>
		public override bool IsValid(PhoneNumber phoneNumber)
		{
			bool isValid = false;
			if (phoneNumber != null)
			{
				if (string.IsNullOrEmpty(phoneNumber.CountryCode) || phoneNumber.CountryCode.Equals(CountryCode))
				{
					switch (phoneNumber.Category)
					{
						case PhoneNumberCategory.GeographicFixedLine:
						case PhoneNumberCategory.Mobile:
							{
								// A geographic or mobile number must split into a three-digit area
								// code and a seven-digit local number, and neither of the first
								// two area digits may be 0. For example, 552 with 1234567 passes,
								// while 502 fails.
								if (!string.IsNullOrEmpty(phoneNumber.AreaCode) && !string.IsNullOrEmpty(phoneNumber.LocalNumber) && (phoneNumber.AreaCode.Length == 3) && (phoneNumber.LocalNumber.Length == 7) && (phoneNumber.AreaCode[0] != '0') && (phoneNumber.AreaCode[1] != '0'))
								{
									isValid = true;
								}
								break;
							}
						default:
							{
								// Every other category, including Unknown, is checked by the base
								// rules.
								isValid = base.IsValid(phoneNumber);
								break;
							}
					}
				}
			}
			return isValid;
		}
	}
}
