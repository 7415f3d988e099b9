/*
 * Maps two custom font families to the name Xamarin.Forms needs on each platform. iOS gets a plain
 * font name, Android gets an "asset file#family" reference, and any other platform gets an empty
 * string.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
	public static class FontHelper
	{
		public static string PeltebexSixInch
		{
			get
			{
				var fontName = string.Empty;

				switch (Device.RuntimePlatform)
				{
					case Device.iOS:
						fontName = "Peltebex-SixInchOfc";
						break;
					case Device.Android:
						fontName = "Peltebex-Six-Inch-Office.otf#Peltebex Six-Inch Office";
						break;
				}

				return fontName;
			}
		}

		public static string PeltebexFootLong
		{
			get
			{
				var fontName = string.Empty;

				switch (Device.RuntimePlatform)
				{
					case Device.iOS:
						fontName = "Peltebex-FootlongOfc";
						break;
					case Device.Android:
						fontName = "Peltebex-Footlong-Office.otf#Peltebex Footlong Office";
						break;
				}

				return fontName;
			}
		}
	}
}
