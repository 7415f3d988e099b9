// Stand-in for the Android head's IStatusBarHelper: the phone's status bar (its height, the colour
// the app paints it and the theme of its icons).
using System.Drawing;
using Simplicity.UI.XF;
using Simplicity.UI.XF.IDependencies;

namespace PhoneHost.Services
{
	/// <summary>The status bar of the phone stand-in: keeps the colour and icon theme the app last set.</summary>
	public class StatusBarHelper : IStatusBarHelper
	{
		#region Fields

		/// <summary>Android's status bar height, in dp.</summary>
		public const double HeightInDP = 24;

		#endregion

		#region Properties

		/// <summary>The bar's background colour.</summary>
		public static Color Color { get; private set; }

		/// <summary>True when the bar's icons are drawn dark.</summary>
		public static bool DarkTint { get; private set; }

		/// <summary>The theme of the bar's icons and text.</summary>
		public static UITheme TextTheme { get; private set; }

		#endregion

		#region Methods

		/// <summary>The bar's height in dp.</summary>
		public double GetHeightInDP()
		{
			return HeightInDP;
		}

		/// <summary>Paints the bar; <paramref name="darkTint"/> draws its icons dark.</summary>
		public void SetColor(Color color, bool darkTint)
		{
			Color = color;
			DarkTint = darkTint;
		}

		/// <summary>Sets the theme of the bar's icons and text.</summary>
		public void SetTextColor(UITheme theme)
		{
			TextTheme = theme;
		}

		#endregion
	}
}
