using Android.Graphics;

namespace Simplicity.UI.XF.Android
{
	/// <summary>
	/// The font one label of a RadialProgressBarView is drawn with. A blank family means the
	/// default family.
	/// </summary>
	public struct RenderFontAttributes
	{
		public string FontFamily { get; set; }

		public bool FontBold { get; set; }

		public bool FontItalic { get; set; }

		public Color FontColor { get; set; }
	}
}
