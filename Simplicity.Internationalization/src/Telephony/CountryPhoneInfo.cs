/*
 * Holds one country's dialling rules and maps Country enum values, ISO alpha codes and
 * calling-code digit strings to the shared entries on Countries. A normalized number is split by
 * SplitNormalizedPhoneNumber. It threads one position cursor through SplitCountryCode,
 * SplitAreaCode and SplitLocalNumber, so each step reads from where the previous one stopped, and
 * then fills in the country code when the number carried none. IsValid checks a parsed PhoneNumber
 * against this entry's calling code and maximum local length, and IsMobileNumber reads the
 * category that splitting produced. The static lookups are plain switch tables with no state of
 * their own. Unknown input becomes Countries.Unknown, except in FromCountry, which throws.
 */
using System;
namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// One country's dialling rules. Instances are built only inside this assembly or by
	/// subclasses, which override the virtual split and mobile members for country-specific
	/// numbering.
	/// </summary>
	public class CountryPhoneInfo
	{
		/// <summary>
		/// Returned by Country. FromCountryCode and SplitNormalizedPhoneNumber compare it with
		/// Country.Unknown to tell a matched entry from the fallback, and ToString prints its enum
		/// name.
		/// </summary>
		private Country m_Country;
		/// <summary>
		/// Returned by CountryName only. ToString uses m_Country instead, so the printed text is
		/// the enum label and not this name.
		/// </summary>
		private string m_CountryName;
		/// <summary>
		/// Stored and returned as given. LookupCountryFromIsoAlphaCode does not read these fields
		/// and matches against its own literal labels, so changing a value here does not change
		/// which entry an ISO lookup returns.
		/// </summary>
		private string m_IsoAlpha2Code;
		private string m_IsoAlpha3Code;
		/// <summary>
		/// Exposed through IddPrefix only. None of the splitting or validation code here reads it,
		/// so it has no effect on how a number is split.
		/// </summary>
		private string m_IddPrefix;
		/// <summary>
		/// SplitCountryCode looks for it at the start of a number, IsValid compares it with Equals,
		/// which is ordinal and case-sensitive, and SplitNormalizedPhoneNumber copies it into
		/// numbers that lack a country code.
		/// </summary>
		private string m_CountryCode;
		/// <summary>
		/// Its Length sets how many characters SplitCountryCode compares and skips. An empty prefix
		/// matches at any position and moves the cursor by zero.
		/// </summary>
		private string m_NddPrefix;
		/// <summary>
		/// SplitAreaCode takes exactly this many characters unless AreaCodeException claims the
		/// number. SplitCountryCode also adds it to MaxLocalNumberLength when deciding whether a
		/// leading country code can be stripped.
		/// </summary>
		private int m_AreaCodeLength = 1;
		/// <summary>
		/// Only exposed through MobileAreaCodeLength. No code in this class reads it, so it matters
		/// only to overrides or outside callers.
		/// </summary>
		private int m_MobileAreaCodeLength = 1;
		/// <summary>
		/// Read by SplitCountryCode, to decide whether to drop the NDD prefix, and by
		/// SplitAreaCode, to decide whether to look for an area code at all. IsValid does not read
		/// it.
		/// </summary>
		private int m_MinLocalNumberLength = 6;
		/// <summary>
		/// IsValid uses it as the upper bound on local number length. SplitCountryCode strips a
		/// leading country code only from numbers longer than AreaCodeLength +
		/// MaxLocalNumberLength, which is more than 13 characters with the defaults.
		/// </summary>
		private int m_MaxLocalNumberLength = 12;
		/// <summary>
		/// Leaves the length rules at their defaults: area code 1, mobile area code 1, local number
		/// 6 to 12 digits.
		/// </summary>
		protected internal CountryPhoneInfo(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix)
		{
			// The seven identity values are stored with no null or format checks. Because
			// SplitCountryCode reads CountryCode and NddPrefix directly, a null passed here shows
			// up later as an exception during splitting, not here.
			m_Country = country;
			m_CountryName = countryName;
			m_IsoAlpha2Code = isoAlpha2Code;
			m_IsoAlpha3Code = isoAlpha3Code;
			m_IddPrefix = iddPrefix;
			m_CountryCode = countryCode;
			m_NddPrefix = nddPrefix;
		}
		/// <summary>
		/// Supplies country-specific lengths. They are stored as given with no range check, and
		/// SplitCountryCode, SplitAreaCode and IsValid rely on them.
		/// </summary>
		protected internal CountryPhoneInfo(Country country, string countryName, string isoAlpha2Code, string isoAlpha3Code, string iddPrefix, string countryCode, string nddPrefix, int areaCodeLength, int mobileAreaCodeLength, int minLocalNumberLength, int maxLocalNumberLength) : this(country, countryName, isoAlpha2Code, isoAlpha3Code, iddPrefix, countryCode, nddPrefix)
		{
			// Runs after the chained constructor, so these four assignments replace the field
			// initializers. Everything else comes from the shorter overload.
			m_AreaCodeLength = areaCodeLength;
			m_MobileAreaCodeLength = mobileAreaCodeLength;
			m_MinLocalNumberLength = minLocalNumberLength;
			m_MaxLocalNumberLength = maxLocalNumberLength;
		}
		/// <summary>
		/// Country code corresponding to the CountryPhoneInfo
		/// </summary>
		public Country Country
		{
			get { return m_Country; }
		}
		/// <summary>
		/// Name of the country
		/// </summary>
		public string CountryName
		{
			get { return m_CountryName; }
		}
		/// <summary>
		/// Internationally recognized Alpha2 code for the country
		/// </summary>
		public string IsoAlpha2Code
		{
			get { return m_IsoAlpha2Code; }
		}
		/// <summary>
		/// Internationally recognized Alpha3 code for the country
		/// </summary>
		public string IsoAlpha3Code
		{
			get { return m_IsoAlpha3Code; }
		}
		/// <summary>
		/// Prefix code used to denote international calls (usually 011 or  00)
		/// </summary>
		public string IddPrefix
		{
			get { return m_IddPrefix; }
		}
		/// <summary>
		/// Country phone code used to denote the country (for example +61 for Australia)
		/// </summary>
		public string CountryCode
		{
			get { return m_CountryCode; }
		}
		/// <summary>
		/// Long distance prefix, indicating departure for a different area (usually 0)
		/// </summary>
		public string NddPrefix
		{
			get { return m_NddPrefix; }
		}
		/// <summary>
		/// Minimum length of a local phone number
		/// </summary>
		public int MinLocalNumberLength
		{
			get { return m_MinLocalNumberLength; }
		}
		/// <summary>
		/// Maximum length of a local phone number
		/// </summary>
		public int MaxLocalNumberLength
		{
			get { return m_MaxLocalNumberLength; }
		}
		/// <summary>
		/// Length of the area code
		/// </summary>
		public int AreaCodeLength
		{
			get { return m_AreaCodeLength; }
		}
		/// <summary>
		/// Length of mobile phone area codes
		/// </summary>
		public int MobileAreaCodeLength
		{
			get { return m_MobileAreaCodeLength; }
		}
		/// <summary>
		/// Hook for numbers whose area code does not have the fixed AreaCodeLength. Returning true
		/// requires areaCode to be set to the leading part of number. The base version never claims
		/// one.
		/// </summary>
		public virtual bool AreaCodeException(string number , ref string areaCode)
		{
			// Returning false sends SplitAreaCode on to its fixed-length cut of AreaCodeLength
			// characters. areaCode is left exactly as the caller passed it.
			return false;
		}
		/// <summary>
		/// Does the region support IsMobileNumber
		/// </summary>
		/// <param name="phoneNumber">Phone number to evaluate</param>
		/// <returns>Is's support level</returns>
		public virtual bool SupportsIsMobileNumber(PhoneNumber phoneNumber)
		{
			// Returns false for every input, including null, and reads none of this instance's
			// fields.
			return false;
		}
		/// <summary>
		/// Determines whether the specified phone number is a mobile phone number.
		/// </summary>
		/// <param name="phoneNumber">Phone number.</param>
		/// <returns>Returns <c>true</c> if the specified phone number is a mobile phone number; otherwise, <c>false</c>.</returns>
		public virtual bool IsMobileNumber(PhoneNumber phoneNumber)
		{
			// For a null phoneNumber the null-conditional gives a null category, which never
			// equals Mobile, so the result is false. A category produced by the base SplitAreaCode
			// is always Unknown, so with the base splitter this returns false.
			return phoneNumber?.Category == PhoneNumberCategory.Mobile;
		}
		/// <summary>
		/// Determines if a phone number fits the country parameters
		/// </summary>
		/// <param name="phoneNumber">Parsed phone number</param>
		/// <returns>Returns true valid</returns>
		/// <remarks>
		/// Such as whether the country code is correctly, the number of digits fit the parameters.
		/// </remarks>
		public virtual bool IsValid(PhoneNumber phoneNumber)
		{
			// Starts false, so a null phoneNumber or a foreign country code falls through to the
			// return without reaching the length checks.
			var ret = false;
			if (phoneNumber != null)
			{
				// An empty or null country code is taken to belong to this country. Otherwise it
				// must equal CountryCode exactly, so two codes written differently, for example
				// one with a plus sign, do not match. The next line needs an area code of at least
				// one character (a null area code makes the lifted comparison false) and a
				// non-empty local number no longer than MaxLocalNumberLength. With the defaults,
				// area "2" and local "123" pass, since no minimum length is checked, while a
				// 13-character local number fails.
				if (String.IsNullOrEmpty(phoneNumber.CountryCode) || phoneNumber.CountryCode.Equals(CountryCode))
					ret = phoneNumber.AreaCode?.Length >= 1 && !String.IsNullOrEmpty(phoneNumber.LocalNumber) && phoneNumber.LocalNumber?.Length <= MaxLocalNumberLength;
			}
			return ret;
		}
		/// <summary>
		/// Converts a country code to the corresponding CountryPhoneInfo internal type.
		/// </summary>
		/// <param name="country">Country code to convert.</param>
		/// <returns>CountryPhoneInfo.</returns>
		public static CountryPhoneInfo FromCountry(Country country)
		{
			// Only the case arms assign ret. The default arm throws instead of assigning, so the
			// value returned below always comes from a matched case.
			CountryPhoneInfo ret = null;
			
			// Country.Unknown has no case, so FromCountry(Country.Unknown) reaches the default arm
			// and throws NotSupportedException instead of returning Countries.Unknown, unlike the
			// two string lookups.
			switch (country)
			{
														// The case labels run roughly alphabetically, but C#
														// switch matching does not depend on order, so a new
														// entry can go anywhere. Two cases with the same
														// label would be a compile error.
														case Country.Afghanistan:
																				ret = Countries.Afghanistan;
				break;
				case Country.Albania:
																				ret = Countries.Albania;
				break;
				case Country.Algeria:
																				ret = Countries.Algeria;
				break;
				// AmericanSamoa has no row in LookupCountryFromCountryCode, so FromCountryCode can
				// never return it. A number written with its calling code resolves to whichever
				// shorter key the trim loop matches first.
				case Country.AmericanSamoa:
																				ret = Countries.AmericanSamoa;
				break;
				case Country.Andorra:
																				ret = Countries.Andorra;
				break;
				case Country.Angola:
																								ret = Countries.Angola;
				break;
				case Country.Anguilla:
																				ret = Countries.Anguilla;
				break;
				case Country.Antarctica:
																				ret = Countries.Antarctica;
				break;
				case Country.Antigua:
																				ret = Countries.Antigua;
				break;
				case Country.Argentina:
																				ret = Countries.Argentina;
				break;
				case Country.Armenia:
																								ret = Countries.Armenia;
				break;
				case Country.Aruba:
																								ret = Countries.Aruba;
				break;
				case Country.Australia:
																									ret = Countries.Australia;
				break;
				case Country.Austria:
																					ret = Countries.Austria;
				break;
				case Country.Azerbaijan:
																								ret = Countries.Azerbaijan;
				break;
				// Bahamas, like Barbados, Bermuda and Jamaica further down, is reachable here and
				// by ISO label but has no calling-code row of its own.
				case Country.Bahamas:
																			ret = Countries.Bahamas;
				break;
				case Country.Bahrain:
																			ret = Countries.Bahrain;
				break;
				case Country.Bangladesh:
																								ret = Countries.Bangladesh;
				break;
				case Country.Barbados:
																			ret = Countries.Barbados;
				break;
				case Country.Belarus:
																		ret = Countries.Belarus;
				break;
				case Country.Belgium:
																		ret = Countries.Belgium;
				break;
				case Country.Belize:
																		ret = Countries.Belize;
				break;
				case Country.Benin:
																		ret = Countries.Benin;
				break;
				case Country.Bermuda:
																		ret = Countries.Bermuda;
				break;
				case Country.Bhutan:
																		ret = Countries.Bhutan;
				break;
				case Country.Bolivia:
																			ret = Countries.Bolivia;
				break;
				case Country.Bosnia:
																		ret = Countries.Bosnia;
				break;
				case Country.Botswana:
																			ret = Countries.Botswana;
				break;
				case Country.BouvetIsland:
																			ret = Countries.BouvetIsland;
				break;
				case Country.Brazil:
																		ret = Countries.Brazil;
				break;
				case Country.BritishIndianOceanTerritory:
				ret = Countries.BritishIndianOceanTerritory;
				break;
				case Country.Brunei:
																		ret = Countries.Brunei;
				break;
				case Country.Bulgaria:
																		ret = Countries.Bulgaria;
				break;
				case Country.BurkinaFaso:
																		ret = Countries.BurkinaFaso;
				break;
				case Country.Burundi:
																		ret = Countries.Burundi;
				break;
				case Country.Cambodia:
																		ret = Countries.Cambodia;
				break;
				case Country.Cameroon:
																		ret = Countries.Cameroon;
				break;
				// Canada is reachable here and through "CA" or "CAN", but no digit string passed
				// to FromCountryCode leads to it.
				case Country.Canada:
																		ret = Countries.Canada;
				break;
				case Country.CapeVerde:
																		ret = Countries.CapeVerde;
				break;
				case Country.CaymanIslands:
																								ret = Countries.CaymanIslands;
				break;
				case Country.CentralAfricanRepublic:
																						ret = Countries.CentralAfricanRepublic;
				break;
				case Country.Chad:
																		ret = Countries.Chad;
				break;
				case Country.Chile:
																		ret = Countries.Chile;
				break;
				case Country.China:
																		ret = Countries.China;
				break;
				case Country.ChristmasIsland:
																					ret = Countries.ChristmasIsland;
				break;
				// CocosIslands has no calling-code row, so an input built on its calling code
				// lands on another entry's row or on Unknown.
				case Country.CocosIslands:
																								ret = Countries.CocosIslands;
				break;
				case Country.Colombia:
																		ret = Countries.Colombia;
				break;
				case Country.Comoros:
																		ret = Countries.Comoros;
				break;
				case Country.Congo:
																		ret = Countries.Congo;
				break;
				case Country.CookIslands:
																		ret = Countries.CookIslands;
				break;
				case Country.CostaRica:
																		ret = Countries.CostaRica;
				break;
				case Country.CoteDIvoire:
																							ret = Countries.CoteDIvoire;
				break;
				case Country.Croatia:
																		ret = Countries.Croatia;
				break;
				case Country.Cuba:
																		ret = Countries.Cuba;
				break;
				case Country.Cyprus:
																		ret = Countries.Cyprus;
				break;
				case Country.CzechRepublic:
																		ret = Countries.CzechRepublic;
				break;
				case Country.Denmark:
																		ret = Countries.Denmark;
				break;
				// Placed after Denmark, out of alphabetical order. As with every case, its
				// position changes nothing about which value matches.
				case Country.DemocraticRepublicOfCongo:
				ret = Countries.DemocraticRepublicOfCongo;
				break;
				case Country.Djibouti:
																		ret = Countries.Djibouti;
				break;
				case Country.Dominica:
																		ret = Countries.Dominica;
				break;
				case Country.DominicanRepublic:
																					ret = Countries.DominicanRepublic;
				break;
				case Country.EastTimor:
																							ret = Countries.EastTimor;
				break;
				case Country.Ecuador:
																		ret = Countries.Ecuador;
				break;
				case Country.Egypt:
																	ret = Countries.Egypt;
				break;
				case Country.ElSalvador:
																		ret = Countries.ElSalvador;
				break;
				case Country.EquatorialGuinea:
																					ret = Countries.EquatorialGuinea;
				break;
				case Country.Eritrea:
																		ret = Countries.Eritrea;
				break;
				case Country.Estonia:
																		ret = Countries.Estonia;
				break;
				case Country.Ethiopia:
																		ret = Countries.Ethiopia;
				break;
				case Country.FalklandIslands:
																							ret = Countries.FalklandIslands;
				break;
				case Country.FaroeIslands:
																		ret = Countries.FaroeIslands;
				break;
				case Country.Fiji:
																	ret = Countries.Fiji;
				break;
				case Country.Finland:
																		ret = Countries.Finland;
				break;
				case Country.France:
																	ret = Countries.France;
				break;
				case Country.FrenchGuiana:
																		ret = Countries.FrenchGuiana;
				break;
				case Country.FrenchPolynesia:
																		ret = Countries.FrenchPolynesia;
				break;
				case Country.FrenchSouthernTerritories:
																					ret = Countries.FrenchSouthernTerritories;
				break;
				case Country.Gabon:
																	ret = Countries.Gabon;
				break;
				case Country.Gambia:
																	ret = Countries.Gambia;
				break;
				case Country.Georgia:
																		ret = Countries.Georgia;
				break;
				case Country.Germany:
																		ret = Countries.Germany;
				break;
				case Country.Ghana:
																		ret = Countries.Ghana;
				break;
				case Country.Gibraltar:
																		ret = Countries.Gibraltar;
				break;
				case Country.Greece:
																		ret = Countries.Greece;
				break;
				case Country.Greenland:
																		ret = Countries.Greenland;
				break;
				case Country.Grenada:
																		ret = Countries.Grenada;
				break;
				case Country.Guadeloupe:
																		ret = Countries.Guadeloupe;
				break;
				case Country.Guam:
																	ret = Countries.Guam;
				break;
				case Country.Guatemala:
																		ret = Countries.Guatemala;
				break;
				case Country.Guinea:
																	ret = Countries.Guinea;
				break;
				case Country.GuineaBissau:
																		ret = Countries.GuineaBissau;
				break;
				case Country.Guyana:
																	ret = Countries.Guyana;
				break;
				case Country.Haiti:
																	ret = Countries.Haiti;
				break;
				case Country.HeardAndMcDonaldIslands:
																							ret = Countries.HeardAndMcDonaldIslands;
				break;
				case Country.Honduras:
																		ret = Countries.Honduras;
				break;
				case Country.HongKong:
																		ret = Countries.HongKong;
				break;
				case Country.Hungary:
																		ret = Countries.Hungary;
				break;
				case Country.Iceland:
																		ret = Countries.Iceland;
				break;
				case Country.India:
																		ret = Countries.India;
				break;
				case Country.Indonesia:
																		ret = Countries.Indonesia;
				break;
				case Country.Iran:
																	ret = Countries.Iran;
				break;
				case Country.Iraq:
																	ret = Countries.Iraq;
				break;
				case Country.Ireland:
																		ret = Countries.Ireland;
				break;
				case Country.Israel:
																		ret = Countries.Israel;
				break;
				case Country.Italy:
																	ret = Countries.Italy;
				break;
				case Country.Jamaica:
																	ret = Countries.Jamaica;
				break;
				case Country.Japan:
																	ret = Countries.Japan;
				break;
				case Country.Jordan:
																	ret = Countries.Jordan;
				break;
				// Kazakhstan has no row in LookupCountryFromCountryCode. Only FromCountry and
				// FromIsoAlphaCode ("KZ" or "KAZ") can produce this entry.
				case Country.Kazakhstan:
																							ret = Countries.Kazakhstan;
				break;
				case Country.Kenya:
																	ret = Countries.Kenya;
				break;
				case Country.Kiribati:
																		ret = Countries.Kiribati;
				break;
				case Country.Kosovo:
																		ret = Countries.Kosovo;
				break;
				case Country.Kuwait:
																	ret = Countries.Kuwait;
				break;
				case Country.Kyrgyzstan:
																							ret = Countries.Kyrgyzstan;
				break;
				case Country.Lao:
																	ret = Countries.Lao;
				break;
				case Country.Latvia:
																	ret = Countries.Latvia;
				break;
				case Country.Lebanon:
																		ret = Countries.Lebanon;
				break;
				case Country.Lesotho:
																		ret = Countries.Lesotho;
				break;
				case Country.Liberia:
																		ret = Countries.Liberia;
				break;
				case Country.LibyanArabJamahiriya:
																						ret = Countries.LibyanArabJamahiriya;
				break;
				case Country.Liechtenstein:
																						ret = Countries.Liechtenstein;
				break;
				case Country.Lithuania:
																							ret = Countries.Lithuania;
				break;
				case Country.Luxembourg:
																							ret = Countries.Luxembourg;
				break;
				case Country.Macau:
																	ret = Countries.Macau;
				break;
				case Country.Macedonia:
																		ret = Countries.Macedonia;
				break;
				case Country.Madagascar:
																							ret = Countries.Madagascar;
				break;
				case Country.Malawi:
																	ret = Countries.Malawi;
				break;
				case Country.Malaysia:
																		ret = Countries.Malaysia;
				break;
				case Country.Maldives:
																		ret = Countries.Maldives;
				break;
				case Country.Mali:
																	ret = Countries.Mali;
				break;
				case Country.Malta:
																	ret = Countries.Malta;
				break;
				case Country.MarshallIslands:
																							ret = Countries.MarshallIslands;
				break;
				case Country.Martinique:
																		ret = Countries.Martinique;
				break;
				case Country.Mauritania:
																		ret = Countries.Mauritania;
				break;
				case Country.Mauritius:
																		ret = Countries.Mauritius;
				break;
				// Mayotte has no calling-code row. FromCountryCode cannot return it, even though
				// "YT" and "MYT" both reach it in the ISO table.
				case Country.Mayotte:
																	ret = Countries.Mayotte;
				break;
				case Country.Mexico:
																	ret = Countries.Mexico;
				break;
				case Country.Micronesia:
																		ret = Countries.Micronesia;
				break;
				case Country.Moldova:
																	ret = Countries.Moldova;
				break;
				case Country.Monaco:
																	ret = Countries.Monaco;
				break;
				case Country.Mongolia:
																		ret = Countries.Mongolia;
				break;
				case Country.Montserrat:
																		ret = Countries.Montserrat;
				break;
				case Country.Morocco:
																	ret = Countries.Morocco;
				break;
				case Country.Mozambique:
																		ret = Countries.Mozambique;
				break;
				case Country.Myanmar:
																	ret = Countries.Myanmar;
				break;
				case Country.Namibia:
																	ret = Countries.Namibia;
				break;
				case Country.Nauru:
																	ret = Countries.Nauru;
				break;
				case Country.Nepal:
																	ret = Countries.Nepal;
				break;
				case Country.Netherlands:
																		ret = Countries.Netherlands;
				break;
				case Country.NetherlandsAntilles:
																						ret = Countries.NetherlandsAntilles;
				break;
				case Country.NewCaledonia:
																		ret = Countries.NewCaledonia;
				break;
				case Country.NewZealand:
																		ret = Countries.NewZealand;
				break;
				case Country.Nicaragua:
																		ret = Countries.Nicaragua;
				break;
				case Country.Niger:
																	ret = Countries.Niger;
				break;
				case Country.Nigeria:
																	ret = Countries.Nigeria;
				break;
				case Country.Niue:
																	ret = Countries.Niue;
				break;
				case Country.NorfolkIsland:
																							ret = Countries.NorfolkIsland;
				break;
				case Country.NorthKorea:
																		ret = Countries.NorthKorea;
				break;
				case Country.NorthernMarianaIslands:
																						ret = Countries.NorthernMarianaIslands;
				break;
				case Country.Norway:
																	ret = Countries.Norway;
				break;
				case Country.Oman:
																	ret = Countries.Oman;
				break;
				case Country.Pakistan:
																		ret = Countries.Pakistan;
				break;
				case Country.Palau:
																	ret = Countries.Palau;
				break;
				case Country.Panama:
																	ret = Countries.Panama;
				break;
				// Listed after Panama, out of alphabetical order, which has no effect on matching.
				case Country.Palestine:
																		ret = Countries.Palestine;
				break;
				case Country.PapuaNewGuinea:
																		ret = Countries.PapuaNewGuinea;
				break;
				case Country.Paraguay:
																	ret = Countries.Paraguay;
				break;
				case Country.Peru:
																	ret = Countries.Peru;
				break;
				case Country.Philippines:
																		ret = Countries.Philippines;
				break;
				case Country.Pitcairn:
																		ret = Countries.Pitcairn;
				break;
				case Country.Poland:
																	ret = Countries.Poland;
				break;
				case Country.Portugal:
																	ret = Countries.Portugal;
				break;
				case Country.PuertoRico:
																	ret = Countries.PuertoRico;
				break;
				case Country.Qatar:
																	ret = Countries.Qatar;
				break;
				// Reunion is also the target of key "262" in the calling-code table, so it is
				// reachable from all three lookups.
				case Country.Reunion:
																									ret = Countries.Reunion;
				break;
				case Country.Romania:
																		ret = Countries.Romania;
				break;
				case Country.Russia:
																	ret = Countries.Russia;
				break;
				case Country.Rwanda:
																	ret = Countries.Rwanda;
				break;
				case Country.SaintHelena:
																		ret = Countries.SaintHelena;
				break;
				case Country.SaintKittsAndNevis:
																						ret = Countries.SaintKittsAndNevis;
				break;
				case Country.SaintLucia:
																	ret = Countries.SaintLucia;
				break;
				case Country.SaintPierreAndMiquelon:
																					ret = Countries.SaintPierreAndMiquelon;
				break;
				case Country.SaintVincent:
																	ret = Countries.SaintVincent;
				break;
				case Country.Samoa:
																	ret = Countries.Samoa;
				break;
				case Country.SanMarino:
																	ret = Countries.SanMarino;
				break;
				case Country.SaoTomeAndPrincipe:
																					ret = Countries.SaoTomeAndPrincipe;
				break;
				case Country.SaudiArabia:
																	ret = Countries.SaudiArabia;
				break;
				case Country.Senegal:
																	ret = Countries.Senegal;
				break;
				case Country.Serbia:
																	ret = Countries.Serbia;
				break;
				case Country.Seychelles:
																					ret = Countries.Seychelles;
				break;
				case Country.SierraLeone:
																		ret = Countries.SierraLeone;
				break;
				case Country.Singapore:
																		ret = Countries.Singapore;
				break;
				case Country.Slovakia:
																		ret = Countries.Slovakia;
				break;
				case Country.Slovenia:
																		ret = Countries.Slovenia;
				break;
				case Country.SolomonIslands:
																							ret = Countries.SolomonIslands;
				break;
				case Country.Somalia:
																		ret = Countries.Somalia;
				break;
				case Country.SouthAfrica:
																	ret = Countries.SouthAfrica;
				break;
				// This entry and SvalbardAndTheJanMayenIslands further down have no calling-code
				// rows. They are reached only by enum value or ISO label.
				case Country.SouthGeorgiaAndTheSouthSandwichIslands:
				ret = Countries.SouthGeorgiaAndTheSouthSandwichIslands;
				break;
				case Country.SouthKorea:
																					ret = Countries.SouthKorea;
				break;
				case Country.SouthSudan:
																	ret = Countries.SouthSudan;
				break;
				case Country.Spain:
																			ret = Countries.Spain;
				break;
				case Country.SriLanka:
																			ret = Countries.SriLanka;
				break;
				case Country.Sudan:
																			ret = Countries.Sudan;
				break;
				case Country.Suriname:
																									ret = Countries.Suriname;
				break;
				case Country.SvalbardAndTheJanMayenIslands:
																			ret = Countries.SvalbardAndTheJanMayenIslands;
				break;
				case Country.Swaziland:
																	ret = Countries.Swaziland;
				break;
				case Country.Sweden:
																	ret = Countries.Sweden;
				break;
				case Country.Switzerland:
																							ret = Countries.Switzerland;
				break;
				case Country.Syria:
																	ret = Countries.Syria;
				break;
				case Country.Taiwan:
																	ret = Countries.Taiwan;
				break;
				case Country.Tajikistan:
																							ret = Countries.Tajikistan;
				break;
				case Country.Tanzania:
																		ret = Countries.Tanzania;
				break;
				case Country.Thailand:
																		ret = Countries.Thailand;
				break;
				case Country.Togo:
																	ret = Countries.Togo;
				break;
				case Country.Tokelau:
																	ret = Countries.Tokelau;
				break;
				case Country.Tonga:
																	ret = Countries.Tonga;
				break;
				case Country.TrinidadAndTobago:
																		ret = Countries.TrinidadAndTobago;
				break;
				case Country.Tunisia:
																	ret = Countries.Tunisia;
				break;
				case Country.Turkey:
																		ret = Countries.Turkey;
				break;
				case Country.Turkmenistan:
																						ret = Countries.Turkmenistan;
				break;
				case Country.TurksAndCaicosIslands:
																					ret = Countries.TurksAndCaicosIslands;
				break;
				case Country.Tuvalu:
																	ret = Countries.Tuvalu;
				break;
				case Country.Uganda:
																	ret = Countries.Uganda;
				break;
				case Country.Ukraine:
																	ret = Countries.Ukraine;
				break;
				case Country.UnitedArabEmirates:
				ret = Countries.UnitedArabEmirates;
				break;
				case Country.UnitedKingdom:
																					ret = Countries.UnitedKingdom;
				break;
				case Country.UnitedStates:
																	ret = Countries.UnitedStates;
				break;
				case Country.Uruguay:
																	ret = Countries.Uruguay;
				break;
				case Country.Uzbekistan:
																							ret = Countries.Uzbekistan;
				break;
				case Country.Vanuatu:
																	ret = Countries.Vanuatu;
				break;
				case Country.VaticanCity:
																	ret = Countries.VaticanCity;
				break;
				case Country.Venezuela:
																	ret = Countries.Venezuela;
				break;
				case Country.Vietnam:
																	ret = Countries.Vietnam;
				break;
				case Country.VirginIslandsBritish:
																							ret = Countries.VirginIslandsBritish;
				break;
				case Country.VirginIslandsUS:
																		ret = Countries.VirginIslandsUS;
				break;
				case Country.WallisAndFutunaIslands:
																						ret = Countries.WallisAndFutunaIslands;
				break;
				// WesternSahara, the last of the entries without a calling-code row, is reached
				// here and through "EH" or "ESH".
				case Country.WesternSahara:
																	ret = Countries.WesternSahara;
				break;
				case Country.Yemen:
																	ret = Countries.Yemen;
				break;
				case Country.Zambia:
																	ret = Countries.Zambia;
				break;
				case Country.Zimbabwe:
																	ret = Countries.Zimbabwe;
				break;

                // Unknown country is not supported
                default:
					// The message uses the enum name, or the numeric value when the value has no
					// name.
					throw new NotSupportedException(String.Format("{0} is not a supported country", country.ToString()));
			}
			// Reached only after a case has assigned ret, because the default arm leaves the
			// method by throwing.
			return ret;
		}
		/// <summary>
		/// Converts a ISO 3166 alpha code city code to a corresponding CountryPhoneInfo internal type.
		/// </summary>
		/// <param name="isoAlphaCode">ISO alpha code to convert.</param>
		/// <returns>CountryPhoneInfo.</returns>
		/// <remarks>
		/// Iso alpha codes may be either 2 or 3 letters, this function supports both.
		/// </remarks>
		public static CountryPhoneInfo FromIsoAlphaCode(string isoAlphaCode)
		{
			// Null or empty input returns Countries.Unknown rather than throwing.
			CountryPhoneInfo ret = Countries.Unknown;
			// Only null and empty are filtered out here. A one-letter, four-letter, lower-case or
			// padded string is still passed on and simply misses every label in the lookup.
			if (!String.IsNullOrEmpty(isoAlphaCode))
			{
				/*convert 2 and 3 letter iso codes*/
				ret=LookupCountryFromIsoAlphaCode( isoAlphaCode );
			}
			return ret;
		}

		/// <summary>
		/// Matches the longest leading digit string that is a known calling code. Null or empty
		/// input returns Countries.Unknown and never throws.
		/// </summary>
		public static CountryPhoneInfo FromCountryCode(string countryCode)
		{
			CountryPhoneInfo ret = Countries.Unknown;
			if (!String.IsNullOrEmpty(countryCode))
			{
				// The exact match runs first, so a string that is itself a key, such as "44",
				// never enters the trim loop.
				ret = LookupCountryFromCountryCode(countryCode);
				// The full string is tried first. The loop then drops one trailing digit at a
				// time, down to the first digit alone. Example "6112345": "6112345", "611234",
				// "61123" and "6112" all miss, then "611" misses and "61" returns Australia. "1…"
				// always resolves to UnitedStates and "7…" always resolves to Russia.
				if (ret.Country == Country.Unknown && countryCode.Length>1)
				{
					// i counts characters removed from the end, from 1 up to Length-1. The
					// shortest candidate is therefore the first character alone, and if every
					// candidate misses, ret keeps the Unknown result of that last attempt.
					for(int i=1;i<countryCode.Length;i++)
					{
						ret = LookupCountryFromCountryCode(countryCode.Substring(0, countryCode.Length - i));
						// Stops at the longest matching prefix. For "6181234" the loop reaches
						// "618" (ChristmasIsland) before it would try "61", so Australia is never
						// considered.
						if (ret.Country != Country.Unknown)
							break;
					}
				}
			}
			// Only input whose leading characters contain no key returns Unknown. For example, a
			// string starting with "0" or "80" returns Unknown, because no key begins with "0" and
			// neither "8" nor "80" is a key.
			return ret;
		}

		/// <summary>
		/// Exact string match only, with no prefix handling, whitespace trimming or "+" stripping.
		/// Codes shared by several entries map to a single entry each, for example "1" maps to
		/// UnitedStates and never to Canada.
		/// </summary>
		private static CountryPhoneInfo LookupCountryFromCountryCode(string countryCode)
		{
			// Both the initializer and the default arm set the Unknown entry, so every string that
			// matches no label returns that same instance.
			CountryPhoneInfo ret = Countries.Unknown;
			// Keys are one to three digits. The only pair where one key is a prefix of another is
			// "61" and "618", so for every other input the trim loop in FromCountryCode can match
			// at most one length.
			switch (countryCode)
			{

				case "1": ret = Countries.UnitedStates; break;
				case "7": ret = Countries.Russia; break;
				case "20": ret = Countries.Egypt; break;
				case "27": ret = Countries.SouthAfrica; break;
				case "30": ret = Countries.Greece; break;
				case "31": ret = Countries.Netherlands; break;
				case "32": ret = Countries.Belgium; break;
				case "33": ret = Countries.France; break;
				case "34": ret = Countries.Spain; break;
				case "36": ret = Countries.Hungary; break;
				case "39": ret = Countries.Italy; break;
				case "40": ret = Countries.Romania; break;
				case "41": ret = Countries.Switzerland; break;
				case "43": ret = Countries.Austria; break;
				case "44": ret = Countries.UnitedKingdom; break;
				case "45": ret = Countries.Denmark; break;
				case "46": ret = Countries.Sweden; break;
				case "47": ret = Countries.Norway; break;
				case "48": ret = Countries.Poland; break;
				case "49": ret = Countries.Germany; break;
				case "51": ret = Countries.Peru; break;
				case "52": ret = Countries.Mexico; break;
				case "53": ret = Countries.Cuba; break;
				case "54": ret = Countries.Argentina; break;
				case "55": ret = Countries.Brazil; break;
				case "56": ret = Countries.Chile; break;
				case "57": ret = Countries.Colombia; break;
				case "58": ret = Countries.Venezuela; break;
				case "60": ret = Countries.Malaysia; break;
				case "61": ret = Countries.Australia; break;
				case "62": ret = Countries.Indonesia; break;
				case "63": ret = Countries.Philippines; break;
				case "64": ret = Countries.NewZealand; break;
				case "65": ret = Countries.Singapore; break;
				case "66": ret = Countries.Thailand; break;
				case "81": ret = Countries.Japan; break;
				case "82": ret = Countries.SouthKorea; break;
				case "84": ret = Countries.Vietnam; break;
				case "86": ret = Countries.China; break;
				case "90": ret = Countries.Turkey; break;
				case "91": ret = Countries.India; break;
				case "92": ret = Countries.Pakistan; break;
				case "93": ret = Countries.Afghanistan; break;
				case "94": ret = Countries.SriLanka; break;
				case "95": ret = Countries.Myanmar; break;
				case "98": ret = Countries.Iran; break;
				// Three-digit keys are tried before any shorter prefix. "2111234" stops here at
				// "211", and "21" and "2" are never looked up, though neither is a key anyway.
				case "211": ret = Countries.SouthSudan; break;
				case "212": ret = Countries.Morocco; break;
				case "213": ret = Countries.Algeria; break;
				case "216": ret = Countries.Tunisia; break;
				case "218": ret = Countries.LibyanArabJamahiriya; break;
				case "220": ret = Countries.Gambia; break;
				case "221": ret = Countries.Senegal; break;
				case "222": ret = Countries.Mauritania; break;
				case "223": ret = Countries.Mali; break;
				case "224": ret = Countries.Guinea; break;
				case "225": ret = Countries.CoteDIvoire; break;
				case "226": ret = Countries.BurkinaFaso; break;
				case "227": ret = Countries.Niger; break;
				case "228": ret = Countries.Togo; break;
				case "229": ret = Countries.Benin; break;
				case "230": ret = Countries.Mauritius; break;
				case "231": ret = Countries.Liberia; break;
				case "232": ret = Countries.SierraLeone; break;
				case "233": ret = Countries.Ghana; break;
				case "234": ret = Countries.Nigeria; break;
				case "235": ret = Countries.Chad; break;
				case "236": ret = Countries.CentralAfricanRepublic; break;
				case "237": ret = Countries.Cameroon; break;
				case "238": ret = Countries.CapeVerde; break;
				case "239": ret = Countries.SaoTomeAndPrincipe; break;
				case "240": ret = Countries.EquatorialGuinea; break;
				case "241": ret = Countries.Gabon; break;
				case "242": ret = Countries.Congo; break;
				case "243": ret = Countries.DemocraticRepublicOfCongo; break;
				case "244": ret = Countries.Angola; break;
				case "245": ret = Countries.GuineaBissau; break;
				case "246": ret = Countries.BritishIndianOceanTerritory; break;
				case "248": ret = Countries.Seychelles; break;
				case "249": ret = Countries.Sudan; break;
				case "250": ret = Countries.Rwanda; break;
				case "251": ret = Countries.Ethiopia; break;
				case "252": ret = Countries.Somalia; break;
				case "253": ret = Countries.Djibouti; break;
				case "254": ret = Countries.Kenya; break;
				case "255": ret = Countries.Tanzania; break;
				case "256": ret = Countries.Uganda; break;
				case "257": ret = Countries.Burundi; break;
				case "258": ret = Countries.Mozambique; break;
				case "260": ret = Countries.Zambia; break;
				case "261": ret = Countries.Madagascar; break;
				case "262": ret = Countries.Reunion; break;
				case "263": ret = Countries.Zimbabwe; break;
				case "264": ret = Countries.Namibia; break;
				case "265": ret = Countries.Malawi; break;
				case "266": ret = Countries.Lesotho; break;
				case "267": ret = Countries.Botswana; break;
				case "268": ret = Countries.Swaziland; break;
				case "269": ret = Countries.Comoros; break;
				case "290": ret = Countries.SaintHelena; break;
				case "291": ret = Countries.Eritrea; break;
				case "297": ret = Countries.Aruba; break;
				case "298": ret = Countries.FaroeIslands; break;
				case "299": ret = Countries.Greenland; break;
				case "350": ret = Countries.Gibraltar; break;
				case "351": ret = Countries.Portugal; break;
				case "352": ret = Countries.Luxembourg; break;
				case "353": ret = Countries.Ireland; break;
				case "354": ret = Countries.Iceland; break;
				case "355": ret = Countries.Albania; break;
				case "356": ret = Countries.Malta; break;
				case "357": ret = Countries.Cyprus; break;
				case "358": ret = Countries.Finland; break;
				case "359": ret = Countries.Bulgaria; break;
				case "370": ret = Countries.Lithuania; break;
				case "371": ret = Countries.Latvia; break;
				case "372": ret = Countries.Estonia; break;
				case "373": ret = Countries.Moldova; break;
				case "374": ret = Countries.Armenia; break;
				case "375": ret = Countries.Belarus; break;
				case "376": ret = Countries.Andorra; break;
				case "377": ret = Countries.Monaco; break;
				case "378": ret = Countries.SanMarino; break;
				case "379": ret = Countries.VaticanCity; break;
				case "380": ret = Countries.Ukraine; break;
				case "381": ret = Countries.Serbia; break;
				case "383": ret = Countries.Kosovo; break;
				case "385": ret = Countries.Croatia; break;
				case "386": ret = Countries.Slovenia; break;
				case "387": ret = Countries.Bosnia; break;
				case "389": ret = Countries.Macedonia; break;
				case "420": ret = Countries.CzechRepublic; break;
				case "421": ret = Countries.Slovakia; break;
				case "423": ret = Countries.Liechtenstein; break;
				case "500": ret = Countries.FalklandIslands; break;
				case "501": ret = Countries.Belize; break;
				case "502": ret = Countries.Guatemala; break;
				case "503": ret = Countries.ElSalvador; break;
				case "504": ret = Countries.Honduras; break;
				case "505": ret = Countries.Nicaragua; break;
				case "506": ret = Countries.CostaRica; break;
				case "507": ret = Countries.Panama; break;
				case "508": ret = Countries.SaintPierreAndMiquelon; break;
				case "509": ret = Countries.Haiti; break;
				case "590": ret = Countries.Guadeloupe; break;
				case "591": ret = Countries.Bolivia; break;
				case "592": ret = Countries.Guyana; break;
				case "593": ret = Countries.Ecuador; break;
				case "594": ret = Countries.FrenchGuiana; break;
				case "595": ret = Countries.Paraguay; break;
				case "596": ret = Countries.Martinique; break;
				case "597": ret = Countries.Suriname; break;
				case "598": ret = Countries.Uruguay; break;
				case "599": ret = Countries.NetherlandsAntilles; break;
				// This is the only row whose key extends another key ("61"). Its result depends on
				// FromCountryCode trying longer prefixes first.
				case "618": ret = Countries.ChristmasIsland; break;
				case "670": ret = Countries.EastTimor; break;
				case "672": ret = Countries.NorfolkIsland; break;
				case "673": ret = Countries.Brunei; break;
				case "674": ret = Countries.Nauru; break;
				case "675": ret = Countries.PapuaNewGuinea; break;
				case "676": ret = Countries.Tonga; break;
				case "677": ret = Countries.SolomonIslands; break;
				case "678": ret = Countries.Vanuatu; break;
				case "679": ret = Countries.Fiji; break;
				case "680": ret = Countries.Palau; break;
				case "681": ret = Countries.WallisAndFutunaIslands; break;
				case "682": ret = Countries.CookIslands; break;
				case "683": ret = Countries.Niue; break;
				case "685": ret = Countries.Samoa; break;
				case "686": ret = Countries.Kiribati; break;
				case "687": ret = Countries.NewCaledonia; break;
				case "688": ret = Countries.Tuvalu; break;
				case "689": ret = Countries.FrenchPolynesia; break;
				case "690": ret = Countries.Tokelau; break;
				case "691": ret = Countries.Micronesia; break;
				case "692": ret = Countries.MarshallIslands; break;
				case "850": ret = Countries.NorthKorea; break;
				case "852": ret = Countries.HongKong; break;
				case "853": ret = Countries.Macau; break;
				case "855": ret = Countries.Cambodia; break;
				case "856": ret = Countries.Lao; break;
				// Pitcairn is reached only through the exact key "872". There is no row for "87",
				// so "8721234" reaches this row only after the trim loop shortens it.
				case "872": ret = Countries.Pitcairn; break;
				case "880": ret = Countries.Bangladesh; break;
				case "886": ret = Countries.Taiwan; break;
				case "960": ret = Countries.Maldives; break;
				case "961": ret = Countries.Lebanon; break;
				case "962": ret = Countries.Jordan; break;
				case "963": ret = Countries.Syria; break;
				case "964": ret = Countries.Iraq; break;
				case "965": ret = Countries.Kuwait; break;
				case "966": ret = Countries.SaudiArabia; break;
				case "967": ret = Countries.Yemen; break;
				case "968": ret = Countries.Oman; break;
				case "970": ret = Countries.Palestine; break;
				case "971": ret = Countries.UnitedArabEmirates; break;
				case "972": ret = Countries.Israel; break;
				case "973": ret = Countries.Bahrain; break;
				case "974": ret = Countries.Qatar; break;
				case "975": ret = Countries.Bhutan; break;
				case "976": ret = Countries.Mongolia; break;
				case "977": ret = Countries.Nepal; break;
				case "992": ret = Countries.Tajikistan; break;
				case "993": ret = Countries.Turkmenistan; break;
				case "994": ret = Countries.Azerbaijan; break;
				case "995": ret = Countries.Georgia; break;
				case "996": ret = Countries.Kyrgyzstan; break;
				case "998": ret = Countries.Uzbekistan; break;
				// Strings with spaces, a leading plus sign, a trunk digit or any non-digit never
				// equal a key and end here.
				default: ret = Countries.Unknown; break;

			}
			return ret;
		}


		/// <summary>
		/// The match is exact and case-sensitive, so "au" or " AU" returns Countries.Unknown. Both
		/// the 2-letter and 3-letter form of each entry lead to the same instance.
		/// </summary>
		private static CountryPhoneInfo LookupCountryFromIsoAlphaCode(string isoAlphaCode)
		{
			// Both the initializer and the default arm give the Unknown entry, so a miss and a
			// null input return the same instance.
			CountryPhoneInfo ret = Countries.Unknown;
			// Matching is ordinal on the whole string. Every label here is upper-case, so even a
			// correct code with trailing whitespace falls to default.
			switch (isoAlphaCode)
			{

				// Each pair of stacked labels shares one assignment. C# allows this fall-through
				// because the first label has no statements of its own.
				case "AF":
				case "AFG": ret = Countries.Afghanistan; break;
				case "AL":
				case "ALB": ret = Countries.Albania; break;
				case "DZ":
				case "DZA": ret = Countries.Algeria; break;
				case "AS":
				case "ASM": ret = Countries.AmericanSamoa; break;
				case "AD":
				case "AND": ret = Countries.Andorra; break;
				case "AO":
				case "AGO": ret = Countries.Angola; break;
				case "AI":
				case "AIA": ret = Countries.Anguilla; break;
				case "AQ":
				case "ATA": ret = Countries.Antarctica; break;
				case "AG":
				case "ATG": ret = Countries.Antigua; break;
				case "AR":
				case "ARG": ret = Countries.Argentina; break;
				case "AM":
				case "ARM": ret = Countries.Armenia; break;
				case "AW":
				case "ABW": ret = Countries.Aruba; break;
				case "AU":
				case "AUS": ret = Countries.Australia; break;
				case "AT":
				case "AUT": ret = Countries.Austria; break;
				case "AZ":
				case "AZE": ret = Countries.Azerbaijan; break;
				case "BS":
				case "BHS": ret = Countries.Bahamas; break;
				case "BH":
				case "BHR": ret = Countries.Bahrain; break;
				case "BD":
				case "BGD": ret = Countries.Bangladesh; break;
				case "BB":
				case "BRB": ret = Countries.Barbados; break;
				case "BY":
				case "BLR": ret = Countries.Belarus; break;
				case "BE":
				case "BEL": ret = Countries.Belgium; break;
				case "BZ":
				case "BLZ": ret = Countries.Belize; break;
				case "BJ":
				case "BEN": ret = Countries.Benin; break;
				case "BM":
				case "BMU": ret = Countries.Bermuda; break;
				case "BT":
				case "BTN": ret = Countries.Bhutan; break;
				case "BO":
				case "BOL": ret = Countries.Bolivia; break;
				case "BA":
				case "BIH": ret = Countries.Bosnia; break;
				case "BW":
				case "BWA": ret = Countries.Botswana; break;
				case "BV":
				case "BVT": ret = Countries.BouvetIsland; break;
				case "BR":
				case "BRA": ret = Countries.Brazil; break;
				case "IO":
				case "IOT": ret = Countries.BritishIndianOceanTerritory; break;
				case "BN":
				case "BRN": ret = Countries.Brunei; break;
				case "BG":
				case "BGR": ret = Countries.Bulgaria; break;
				case "BF":
				case "BFA": ret = Countries.BurkinaFaso; break;
				case "BI":
				case "BDI": ret = Countries.Burundi; break;
				case "KH":
				case "KHM": ret = Countries.Cambodia; break;
				case "CM":
				case "CMR": ret = Countries.Cameroon; break;
				case "CA":
				case "CAN": ret = Countries.Canada; break;
				case "CV":
				case "CPV": ret = Countries.CapeVerde; break;
				case "KY":
				case "CYM": ret = Countries.CaymanIslands; break;
				case "CF":
				case "CAF": ret = Countries.CentralAfricanRepublic; break;
				case "TD":
				case "TCD": ret = Countries.Chad; break;
				case "CL":
				case "CHL": ret = Countries.Chile; break;
				case "CN":
				case "CHN": ret = Countries.China; break;
				case "CX":
				case "CXR": ret = Countries.ChristmasIsland; break;
				case "CC":
				case "CCK": ret = Countries.CocosIslands; break;
				case "CO":
				case "COL": ret = Countries.Colombia; break;
				case "KM":
				case "COM": ret = Countries.Comoros; break;
				case "CG":
				case "COG": ret = Countries.Congo; break;
				case "CK":
				case "COK": ret = Countries.CookIslands; break;
				case "CR":
				case "CRI": ret = Countries.CostaRica; break;
				case "CI":
				case "CIV": ret = Countries.CoteDIvoire; break;
				case "HR":
				case "HRV": ret = Countries.Croatia; break;
				case "CU":
				case "CUB": ret = Countries.Cuba; break;
				case "CY":
				case "CYP": ret = Countries.Cyprus; break;
				case "CZ":
				case "CZE": ret = Countries.CzechRepublic; break;
				case "DK":
				case "DNK": ret = Countries.Denmark; break;
				case "CD":
				case "COD": ret = Countries.DemocraticRepublicOfCongo; break;
				case "DJ":
				case "DJI": ret = Countries.Djibouti; break;
				case "DM":
				case "DMA": ret = Countries.Dominica; break;
				case "DO":
				case "DOM": ret = Countries.DominicanRepublic; break;
				case "TL":
				case "TLS": ret = Countries.EastTimor; break;
				case "EC":
				case "ECU": ret = Countries.Ecuador; break;
				case "EG":
				case "EGY": ret = Countries.Egypt; break;
				case "SV":
				case "SLV": ret = Countries.ElSalvador; break;
				case "GQ":
				case "GNQ": ret = Countries.EquatorialGuinea; break;
				case "ER":
				case "ERI": ret = Countries.Eritrea; break;
				case "EE":
				case "EST": ret = Countries.Estonia; break;
				case "ET":
				case "ETH": ret = Countries.Ethiopia; break;
				case "FK":
				case "FLK": ret = Countries.FalklandIslands; break;
				case "FO":
				case "FRO": ret = Countries.FaroeIslands; break;
				case "FJ":
				case "FJI": ret = Countries.Fiji; break;
				case "FI":
				case "FIN": ret = Countries.Finland; break;
				case "FR":
				case "FRA": ret = Countries.France; break;
				case "GF":
				case "GUF": ret = Countries.FrenchGuiana; break;
				case "PF":
				case "PYF": ret = Countries.FrenchPolynesia; break;
				case "TF":
				case "ATF": ret = Countries.FrenchSouthernTerritories; break;
				case "GA":
				case "GAB": ret = Countries.Gabon; break;
				case "GM":
				case "GMB": ret = Countries.Gambia; break;
				case "GE":
				case "GEO": ret = Countries.Georgia; break;
				// The two labels of a pair need not share a prefix. "DE" and "DEU" do, but Mayotte
				// pairs "YT" with "MYT", so each label must be added separately.
				case "DE":
				case "DEU": ret = Countries.Germany; break;
				case "GH":
				case "GHA": ret = Countries.Ghana; break;
				case "GI":
				case "GIB": ret = Countries.Gibraltar; break;
				case "GR":
				case "GRC": ret = Countries.Greece; break;
				case "GL":
				case "GRL": ret = Countries.Greenland; break;
				case "GD":
				case "GRD": ret = Countries.Grenada; break;
				case "GP":
				case "GLP": ret = Countries.Guadeloupe; break;
				case "GU":
				case "GUM": ret = Countries.Guam; break;
				case "GT":
				case "GTM": ret = Countries.Guatemala; break;
				case "GN":
				case "GIN": ret = Countries.Guinea; break;
				case "GW":
				case "GNB": ret = Countries.GuineaBissau; break;
				case "GY":
				case "GUY": ret = Countries.Guyana; break;
				case "HT":
				case "HTI": ret = Countries.Haiti; break;
				case "HM":
				case "HMD": ret = Countries.HeardAndMcDonaldIslands; break;
				case "HN":
				case "HND": ret = Countries.Honduras; break;
				case "HK":
				case "HKG": ret = Countries.HongKong; break;
				case "HU":
				case "HUN": ret = Countries.Hungary; break;
				case "IS":
				case "ISL": ret = Countries.Iceland; break;
				case "IN":
				case "IND": ret = Countries.India; break;
				case "ID":
				case "IDN": ret = Countries.Indonesia; break;
				case "IR":
				case "IRN": ret = Countries.Iran; break;
				case "IQ":
				case "IRQ": ret = Countries.Iraq; break;
				case "IE":
				case "IRL": ret = Countries.Ireland; break;
				case "IL":
				case "ISR": ret = Countries.Israel; break;
				case "IT":
				case "ITA": ret = Countries.Italy; break;
				case "JM":
				case "JAM": ret = Countries.Jamaica; break;
				case "JP":
				case "JPN": ret = Countries.Japan; break;
				case "JO":
				case "JOR": ret = Countries.Jordan; break;
				case "KZ":
				case "KAZ": ret = Countries.Kazakhstan; break;
				case "KE":
				case "KEN": ret = Countries.Kenya; break;
				case "KI":
				case "KIR": ret = Countries.Kiribati; break;
				case "XK":
				case "XKX": ret = Countries.Kosovo; break;
				case "KW":
				case "KWT": ret = Countries.Kuwait; break;
				case "KG":
				case "KGZ": ret = Countries.Kyrgyzstan; break;
				case "LA":
				case "LAO": ret = Countries.Lao; break;
				case "LV":
				case "LVA": ret = Countries.Latvia; break;
				case "LB":
				case "LBN": ret = Countries.Lebanon; break;
				case "LS":
				case "LSO": ret = Countries.Lesotho; break;
				case "LR":
				case "LBR": ret = Countries.Liberia; break;
				case "LY":
				case "LBY": ret = Countries.LibyanArabJamahiriya; break;
				case "LI":
				case "LIE": ret = Countries.Liechtenstein; break;
				case "LT":
				case "LTU": ret = Countries.Lithuania; break;
				case "LU":
				case "LUX": ret = Countries.Luxembourg; break;
				case "MO":
				case "MAC": ret = Countries.Macau; break;
				case "MK":
				case "MKD": ret = Countries.Macedonia; break;
				case "MG":
				case "MDG": ret = Countries.Madagascar; break;
				case "MW":
				case "MWI": ret = Countries.Malawi; break;
				case "MY":
				case "MYS": ret = Countries.Malaysia; break;
				case "MV":
				case "MDV": ret = Countries.Maldives; break;
				case "ML":
				case "MLI": ret = Countries.Mali; break;
				case "MT":
				case "MLT": ret = Countries.Malta; break;
				case "MH":
				case "MHL": ret = Countries.MarshallIslands; break;
				case "MQ":
				case "MTQ": ret = Countries.Martinique; break;
				case "MR":
				case "MRT": ret = Countries.Mauritania; break;
				case "MU":
				case "MUS": ret = Countries.Mauritius; break;
				case "YT":
				case "MYT": ret = Countries.Mayotte; break;
				case "MX":
				case "MEX": ret = Countries.Mexico; break;
				case "FM":
				case "FSM": ret = Countries.Micronesia; break;
				case "MD":
				case "MDA": ret = Countries.Moldova; break;
				case "MC":
				case "MCO": ret = Countries.Monaco; break;
				case "MN":
				case "MNG": ret = Countries.Mongolia; break;
				case "MS":
				case "MSR": ret = Countries.Montserrat; break;
				case "MA":
				case "MAR": ret = Countries.Morocco; break;
				case "MZ":
				case "MOZ": ret = Countries.Mozambique; break;
				case "MM":
				case "MMR": ret = Countries.Myanmar; break;
				case "NA":
				case "NAM": ret = Countries.Namibia; break;
				case "NR":
				case "NRU": ret = Countries.Nauru; break;
				case "NP":
				case "NPL": ret = Countries.Nepal; break;
				case "NL":
				case "NLD": ret = Countries.Netherlands; break;
				// These two labels map to NetherlandsAntilles. Adding another label for the same
				// entry means stacking it here, because a label that is already used cannot appear
				// twice.
				case "AN":
				case "ANT": ret = Countries.NetherlandsAntilles; break;
				case "NC":
				case "NCL": ret = Countries.NewCaledonia; break;
				case "NZ":
				case "NZL": ret = Countries.NewZealand; break;
				case "NI":
				case "NIC": ret = Countries.Nicaragua; break;
				case "NE":
				case "NER": ret = Countries.Niger; break;
				case "NG":
				case "NGA": ret = Countries.Nigeria; break;
				case "NU":
				case "NIU": ret = Countries.Niue; break;
				case "NF":
				case "NFK": ret = Countries.NorfolkIsland; break;
				case "KP":
				case "PRK": ret = Countries.NorthKorea; break;
				case "MP":
				case "MNP": ret = Countries.NorthernMarianaIslands; break;
				case "NO":
				case "NOR": ret = Countries.Norway; break;
				case "OM":
				case "OMN": ret = Countries.Oman; break;
				case "PK":
				case "PAK": ret = Countries.Pakistan; break;
				case "PW":
				case "PLW": ret = Countries.Palau; break;
				case "PA":
				case "PAN": ret = Countries.Panama; break;
				case "PS":
				case "PSE": ret = Countries.Palestine; break;
				case "PG":
				case "PNG": ret = Countries.PapuaNewGuinea; break;
				case "PY":
				case "PRY": ret = Countries.Paraguay; break;
				case "PE":
				case "PER": ret = Countries.Peru; break;
				case "PH":
				case "PHL": ret = Countries.Philippines; break;
				case "PN":
				case "PCN": ret = Countries.Pitcairn; break;
				case "PL":
				case "POL": ret = Countries.Poland; break;
				case "PT":
				case "PRT": ret = Countries.Portugal; break;
				case "PR":
				case "PRI": ret = Countries.PuertoRico; break;
				case "QA":
				case "QAT": ret = Countries.Qatar; break;
				case "RE":
				case "REU": ret = Countries.Reunion; break;
				// Romania is keyed by "RO" and "ROM". Any other three-letter string, "ROU"
				// included, matches no label and returns Countries.Unknown.
				case "RO":
				case "ROM": ret = Countries.Romania; break;
				case "RU":
				case "RUS": ret = Countries.Russia; break;
				case "RW":
				case "RWA": ret = Countries.Rwanda; break;
				case "SH":
				case "SHN": ret = Countries.SaintHelena; break;
				case "KN":
				case "KNA": ret = Countries.SaintKittsAndNevis; break;
				case "LC":
				case "LCA": ret = Countries.SaintLucia; break;
				case "PM":
				case "SPM": ret = Countries.SaintPierreAndMiquelon; break;
				case "VC":
				case "VCT": ret = Countries.SaintVincent; break;
				case "WS":
				case "WSM": ret = Countries.Samoa; break;
				case "SM":
				case "SMR": ret = Countries.SanMarino; break;
				case "ST":
				case "STP": ret = Countries.SaoTomeAndPrincipe; break;
				case "SA":
				case "SAU": ret = Countries.SaudiArabia; break;
				case "SN":
				case "SEN": ret = Countries.Senegal; break;
				case "RS":
				case "SRB": ret = Countries.Serbia; break;
				case "SC":
				case "SYC": ret = Countries.Seychelles; break;
				case "SL":
				case "SLE": ret = Countries.SierraLeone; break;
				case "SG":
				case "SGP": ret = Countries.Singapore; break;
				case "SK":
				case "SVK": ret = Countries.Slovakia; break;
				case "SI":
				case "SVN": ret = Countries.Slovenia; break;
				case "SB":
				case "SLB": ret = Countries.SolomonIslands; break;
				case "SO":
				case "SOM": ret = Countries.Somalia; break;
				case "ZA":
				case "ZAF": ret = Countries.SouthAfrica; break;
				case "GS":
				case "SGS": ret = Countries.SouthGeorgiaAndTheSouthSandwichIslands; break;
				case "KR":
				case "KOR": ret = Countries.SouthKorea; break;
				case "SS":
				case "SSD": ret = Countries.SouthSudan; break;
				case "ES":
				case "ESP": ret = Countries.Spain; break;
				case "LK":
				case "LKA": ret = Countries.SriLanka; break;
				case "SD":
				case "SDN": ret = Countries.Sudan; break;
				case "SR":
				case "SUR": ret = Countries.Suriname; break;
				case "SJ":
				case "SJM": ret = Countries.SvalbardAndTheJanMayenIslands; break;
				case "SZ":
				case "SWZ": ret = Countries.Swaziland; break;
				case "SE":
				case "SWE": ret = Countries.Sweden; break;
				case "CH":
				case "CHE": ret = Countries.Switzerland; break;
				case "SY":
				case "SYR": ret = Countries.Syria; break;
				case "TW":
				case "TWN": ret = Countries.Taiwan; break;
				case "TJ":
				case "TJK": ret = Countries.Tajikistan; break;
				case "TZ":
				case "TZA": ret = Countries.Tanzania; break;
				case "TH":
				case "THA": ret = Countries.Thailand; break;
				case "TG":
				case "TGO": ret = Countries.Togo; break;
				case "TK":
				case "TKL": ret = Countries.Tokelau; break;
				case "TO":
				case "TON": ret = Countries.Tonga; break;
				case "TT":
				case "TTO": ret = Countries.TrinidadAndTobago; break;
				case "TN":
				case "TUN": ret = Countries.Tunisia; break;
				case "TR":
				case "TUR": ret = Countries.Turkey; break;
				case "TM":
				case "TKM": ret = Countries.Turkmenistan; break;
				case "TC":
				case "TCA": ret = Countries.TurksAndCaicosIslands; break;
				case "TV":
				case "TUV": ret = Countries.Tuvalu; break;
				case "UG":
				case "UGA": ret = Countries.Uganda; break;
				case "UA":
				case "UKR": ret = Countries.Ukraine; break;
				case "AE":
				case "ARE": ret = Countries.UnitedArabEmirates; break;
				case "GB":
				case "GBR": ret = Countries.UnitedKingdom; break;
				case "US":
				case "USA": ret = Countries.UnitedStates; break;
				case "UY":
				case "URY": ret = Countries.Uruguay; break;
				case "UZ":
				case "UZB": ret = Countries.Uzbekistan; break;
				case "VU":
				case "VUT": ret = Countries.Vanuatu; break;
				case "VA":
				case "VAT": ret = Countries.VaticanCity; break;
				case "VE":
				case "VEN": ret = Countries.Venezuela; break;
				case "VN":
				case "VNM": ret = Countries.Vietnam; break;
				case "VG":
				case "VGB": ret = Countries.VirginIslandsBritish; break;
				case "VI":
				case "VIR": ret = Countries.VirginIslandsUS; break;
				case "WF":
				case "WLF": ret = Countries.WallisAndFutunaIslands; break;
				case "EH":
				case "ESH": ret = Countries.WesternSahara; break;
				case "YE":
				case "YEM": ret = Countries.Yemen; break;
				case "ZM":
				case "ZMB": ret = Countries.Zambia; break;
				case "ZW":
				case "ZWE": ret = Countries.Zimbabwe; break;
				// Also taken by well-formed but unlisted codes such as "ZZ", which return the
				// Unknown entry rather than throwing.
				default: ret = Countries.Unknown; break;
			}

			return ret;
		}

        /// <summary>
        /// Consumes the country code and then the national long-distance prefix, advancing position
        /// past both. CountryCode and NddPrefix are read without null checks, so every instance
        /// must supply both, even as empty strings.
        /// </summary>
        protected virtual void SplitCountryCode(string phoneNumber, bool countryCodeRemoved,ref string countryCode, ref int position)
        {
            // When this is true, the digits are never compared with CountryCode. A number that
            // still begins with them keeps them, and they are read as area code and local number.
            if (countryCodeRemoved)
            {
                // The caller has already removed the country code, so position stays at 0 and only
                // the value is filled in.
                countryCode = CountryCode;
            }
            else
                if (phoneNumber.StartsWith(CountryCode) && phoneNumber.Length > (AreaCodeLength + MaxLocalNumberLength))
            {
                // Taken only when the number starts with CountryCode and is longer than
                // AreaCodeLength + MaxLocalNumberLength. With the defaults and a CountryCode of
                // "61", "61212345678901" (14 characters) has its first two characters consumed,
                // while "6121234567" (10) keeps them and is read as national. When the branch is
                // not taken, countryCode keeps its incoming value.
                countryCode = CountryCode;
                position += CountryCode.Length;
            }
            // Removes the long-distance prefix only when characters remain after it and at least
            // MinLocalNumberLength characters remain from the current position. The first test
            // also keeps Substring within bounds. Example with NddPrefix "0" and
            // MinLocalNumberLength 6: "0212345678" at position 0 becomes position 1; "01234" is
            // left as it is.
            if (phoneNumber.Length > position + NddPrefix.Length && phoneNumber.Substring(position, NddPrefix.Length) == NddPrefix && (phoneNumber.Length - position >= MinLocalNumberLength))
            {
                // After this, position points at the first character SplitAreaCode will read.
                position += NddPrefix.Length;
            }
        }

        /// <summary>
        /// Reads the area code starting at position. It sets category to Unknown every time, so any
        /// category detection belongs in an override.
        /// </summary>
        protected virtual void SplitAreaCode(string phoneNumber, ref string areaCode, ref int position, ref PhoneNumberCategory category)
        {
            // Set before the length test, so even a number too short for an area code leaves with
            // Unknown rather than the caller's value.
            category = PhoneNumberCategory.Unknown;
            // The length test uses the whole string, not the part after position, so the prefixes
            // already consumed count toward it. When the number is not longer than
            // MinLocalNumberLength, areaCode and position are left unchanged and all the digits go
            // to the local number.
            if (phoneNumber.Length > MinLocalNumberLength)
            {
                /*check for exceptions first*/
                if (AreaCodeException(phoneNumber.Substring(position), ref areaCode))
                {
                    /*no need to worry, it was found in the area code check*/
                    position += areaCode.Length;
                    // The hook decides the area-code length. position moves by the length of the
                    // areaCode it set, which it matched against the text from position onward.
                    return;
                }
                // This takes exactly AreaCodeLength characters with no further check. If fewer
                // than that remain after position, Substring throws ArgumentOutOfRangeException.
                areaCode = phoneNumber.Substring(position, AreaCodeLength);
                // Example with AreaCodeLength 1 on "0212345678", after SplitCountryCode moved
                // position to 1: areaCode becomes "2" and position becomes 2, leaving "12345678"
                // for the local number.
                position += AreaCodeLength;
            }
        }

        /// <summary>
        /// Everything after position becomes the local number. If nothing remains, localNumber
        /// keeps whatever value the caller passed in.
        /// </summary>
        protected virtual void SplitLocalNumber(string phoneNumber, ref string localNumber, ref int position)
        {
            // When position equals Length, the earlier steps consumed every character, and
            // localNumber keeps whatever the caller passed in.
            if (phoneNumber.Length > position)
            {
                // The test above keeps position below Length, so Substring here never throws and
                // never returns an empty string.
                localNumber = phoneNumber.Substring(position);
            }
        }


        /// <summary>
        /// The three steps share one position cursor and must run in this order: country code and
        /// NDD prefix, then area code, then local number. Each step starts where the previous one
        /// stopped.
        /// </summary>
        protected internal virtual void SplitNormalizedPhoneNumber(string phoneNumber, bool countryCodeRemoved, ref string countryCode, ref string areaCode, ref string localNumber, ref PhoneNumberCategory category)
        {
            // The cursor is a local variable, and the base split methods only read instance
            // fields. Calls on a shared entry from Countries therefore share no cursor state.
            int position = 0;
            // On return, position is 0 or CountryCode.Length, plus NddPrefix.Length if the prefix
            // was dropped.
            SplitCountryCode(phoneNumber, countryCodeRemoved, ref countryCode, ref position);
            // Any category the caller preset is replaced here. With the base class it always
            // becomes Unknown.
            SplitAreaCode(phoneNumber, ref areaCode, ref position, ref category);
            // Each step takes a contiguous run starting at the cursor. When the country code was
            // not pre-removed, the consumed country code, NDD prefix, area code and this local
            // number together cover the whole input.
            SplitLocalNumber(phoneNumber, ref localNumber, ref position);
            // A country code is added only when the number itself did not supply one. This
            // instance's code is used unless it is the Unknown entry, in which case the configured
            // default country's code is used.
            if (String.IsNullOrEmpty(countryCode))
            {
                // newCountryCode is computed once and used by both branches below. If neither
                // branch applies, countryCode stays null or empty.
                var newCountryCode = (Country != Country.Unknown) ? CountryCode : PhoneNumber.DefaultCountry.CountryCode;
                // An area code was found, so the number is treated as national and given the
                // country code.
                if (!String.IsNullOrEmpty(areaCode))
                {
                    // Example: on the Australia entry, "0212345678" has no leading country code
                    // and yields areaCode "2", so countryCode is set to that entry's CountryCode.
                    countryCode = newCountryCode;
                }
                else if (!String.IsNullOrEmpty(localNumber) && PhoneNumberConfiguration.AlwaysIncludeCountryCode)
                {
                    /*this allows the phone to be normalized correctly in the local number, and have it still included in Uri*/
                    countryCode = newCountryCode;
                }
            }
        }

        /// <summary>
        /// Return the name of the enumerated constant in this country phone info
        /// </summary>
        /// <returns>The name of the enumerated constant contained in this instance.</returns>
        /// <example>
        /// CountryPhoneInfo phoneInfo = Countries.Australia;
        /// string Result = phoneInfo.ToString();  Gets "Australia"
        /// </example>
        public override String ToString()
        {
            // Uses the enum's name, not CountryName, so the text matches the Country label with no
            // spaces. For a value that has no name, Enum.ToString gives the number instead.
            return m_Country.ToString();
        }

    }
}
