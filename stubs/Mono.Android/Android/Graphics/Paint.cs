// Stand-in for Android.Graphics.Paint (Mono.Android): the colour, stroke, text size, alignment and
// typeface a drawing call uses. No fonts are loaded here, so GetTextBounds measures each character
// as 0.6 of the text size wide and 0.7 of it high above the baseline.
using System;

namespace Android.Graphics
{
	public class Paint : IDisposable
	{
		Paint.Style m_Style = Paint.Style.Fill;
		Typeface m_Typeface;

		public Paint()
		{
		}

		public Paint(Paint src)
		{
			this.AntiAlias = src.AntiAlias;
			this.Color = src.Color;
			this.StrokeWidth = src.StrokeWidth;
			this.TextSize = src.TextSize;
			this.TextAlign = src.TextAlign;
			m_Style = src.m_Style;
			m_Typeface = src.m_Typeface;
		}

		public bool AntiAlias { get; set; }

		public Color Color { get; set; }

		public float StrokeWidth { get; set; }

		public float TextSize { get; set; } = 12.0f;

		public Paint.Align TextAlign { get; set; } = Paint.Align.Left;

		public Typeface Typeface
		{
			get { return m_Typeface; }
		}

		public Paint.Style GetStyle()
		{
			return m_Style;
		}

		public void SetStyle(Paint.Style style)
		{
			m_Style = style;
		}

		public Typeface SetTypeface(Typeface typeface)
		{
			m_Typeface = typeface;
			return typeface;
		}

		public void GetTextBounds(string text, int start, int end, Rect bounds)
		{
			bounds.Set(0, -(int)Math.Round(0.7f * this.TextSize), (int)Math.Round(0.6f * this.TextSize * (end - start)), 0);
		}

		/// <summary>
		/// A paint holds no native memory here, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}

		public sealed class Style
		{
			public static readonly Style Fill = new Style("FILL");
			public static readonly Style Stroke = new Style("STROKE");
			public static readonly Style FillAndStroke = new Style("FILL_AND_STROKE");

			readonly string m_Name;

			Style(string name)
			{
				m_Name = name;
			}

			public override string ToString()
			{
				return m_Name;
			}
		}

		public sealed class Align
		{
			public static readonly Align Left = new Align("LEFT");
			public static readonly Align Center = new Align("CENTER");
			public static readonly Align Right = new Align("RIGHT");

			readonly string m_Name;

			Align(string name)
			{
				m_Name = name;
			}

			public override string ToString()
			{
				return m_Name;
			}
		}
	}
}
