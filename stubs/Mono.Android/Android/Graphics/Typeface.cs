// Stand-in for Android.Graphics.Typeface and TypefaceStyle (Mono.Android): a font family and style.
// No fonts are loaded here, so a typeface only keeps its style.
namespace Android.Graphics
{
	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public class Typeface
	{
		Typeface(TypefaceStyle style)
		{
			this.Style = style;
		}

		public TypefaceStyle Style { get; }

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			return new Typeface(style);
		}
	}
}
