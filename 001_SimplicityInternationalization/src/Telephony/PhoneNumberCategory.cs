namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// Kind of service a phone number reaches. The country rules (CountryPhoneInfo.SplitAreaCode
	/// and its overrides) pick it from the area code; Unknown means they could not tell.
	/// </summary>
	public enum PhoneNumberCategory
	{
		Unknown,
		Mobile,
		FreePhone,
		GeographicFixedLine,
		NonGeographicLocalRate,
		PremiumRate,
		SharedCharge,
		SpecialService,
		Fixed,
		PersonalNumb,
		TollFree,
		Emergency,
		CustomerCare,
		Voip
	}
}
