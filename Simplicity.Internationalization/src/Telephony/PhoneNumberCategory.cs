namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// Kind of service a phone number reaches. The country rules (CountryPhoneInfo.SplitAreaCode
	/// and its overrides) pick it from the area code; Unknown means they could not tell. Fixed and
	/// TollFree are the names the app's validation reads for GeographicFixedLine and FreePhone.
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
		PersonalNumb,
		Emergency,
		CustomerCare,
		Voip,
		Fixed = GeographicFixedLine,
		TollFree = FreePhone
	}
}
