namespace Simplicity.Internationalization.Telephony
{
	/// <summary>
	/// Process-wide phone number settings, set once at start-up by Configure.
	/// </summary>
	public static class PhoneNumberConfiguration
	{
		private static bool m_AlwaysIncludeCountryCode;
		/// <summary>
		/// When true, a number with a local number but no area code still gets a country code.
		/// </summary>
		public static bool AlwaysIncludeCountryCode
		{
			get { return m_AlwaysIncludeCountryCode; }
		}
		/// <summary>
		/// Applies the options: AlwaysIncludeCountryCode here and PhoneNumber.DefaultCountry. A null
		/// DefaultCountry leaves the current default in place.
		/// </summary>
		public static void Configure(PhoneNumberConfigurationOptions options)
		{
			if (options != null)
			{
				m_AlwaysIncludeCountryCode = options.AlwaysIncludeCountryCode;
				if (options.DefaultCountry != null)
					PhoneNumber.DefaultCountry = options.DefaultCountry;
			}
		}
	}
}
