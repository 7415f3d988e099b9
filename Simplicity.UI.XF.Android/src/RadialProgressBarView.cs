/*
 * Draws a circular progress bar as a custom Android view: a background ring, a clockwise arc for
 * the completed share, optional thin border rings, and optional centred text labels. Property
 * setters store values and call Invalidate. Some setters also raise one of two dirty flags. OnDraw
 * then runs Redraw, which recomputes the percentage and geometry only when a flag is set and
 * clears both flags. The draw methods then read the cached pixel geometry. Label sizes come from a
 * golden-ratio rectangle fitted inside the ring, with font sizes estimated from character counts.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Util;
using Xamarin.Forms.Platform.Android;

namespace Simplicity.UI.XF.Android
{
	public class RadialProgressBarView : global::Android.Views.View
	{
		ShapeDrawable m_OuterBorder = new ShapeDrawable(new OvalShape());
		ShapeDrawable m_InnerBorder = new ShapeDrawable(new OvalShape());
		ShapeDrawable m_ProgressBar = new ShapeDrawable(new OvalShape());
		ShapeDrawable m_ProgressBarBackground = new ShapeDrawable(new OvalShape());

		// set default values
		RectF m_Padding = new RectF(0, 0, 0, 0);
		/// <summary>
		/// Pixel copy of m_Padding, refilled by CalculateDimensions on every recompute. m_Padding
		/// and the thickness fields are in device-independent units.
		/// </summary>
		RectF m_Padding_Pixels = new RectF(0, 0, 0, 0);

		Color m_BorderColor;
		float m_BorderThickness;
		float m_BorderThickness_Pixels;
		Color m_ProgressBarColor = Color.Argb(255, 30, 221, 255);
		Color m_ProgressBarBackgroundColor = Color.Argb(255, 136, 136, 136);
		float m_ProgressBarThickness = 1.0f;
		float m_ProgressBarThickness_Pixels = 1.0f;

		PointF m_BoundingBoxLocation = new PointF(0, 0);
		/// <summary>
		/// Square inset by the border plus half the bar stroke, so a stroke drawn along its oval is
		/// centred on m_ProgressBarRadius.
		/// </summary>
		RectF m_ProgressBarBox = new RectF(0, 0, 0, 0);

		PointF m_ProgressBarCenter = new PointF(0, 0);
		float m_PercentComplete;
		float m_Diameter;
		float m_ProgressBarRadius;

		/// <summary>
		/// Both flags start true, so the first Redraw computes the percentage and the geometry
		/// before anything is drawn.
		/// </summary>
		bool m_LayoutHasChanged = true;
		bool m_ProgressBarStateHasChanged = true;


		float m_Minimum;
		float m_Maximum = 100.0f;
		float m_Value = 100.0f;

		/// <summary>
		/// Degrees clockwise from twelve o'clock where the arc begins. DrawProgressBar subtracts 90
		/// because Android measures arc angles from three o'clock.
		/// </summary>
		float m_StartAngle;

		bool m_ShowLabel;

		float m_LabelPadding;

		string m_LabelValueFormatString = "{0}";
		bool m_LabelValueDisplayActualValue = true;
		RenderFontAttributes m_LabelValueFont;
		/// <summary>
		/// Fraction of the label zone's height given to the value text when a summary is also
		/// shown. The summary gets the remainder.
		/// </summary>
		float m_LabelValueHeight = 0.75f;
		
		string m_LabelSummaryText = "";
		RenderFontAttributes m_LabelSummaryFont;

		// golden rectangle - calculated from the radius, using the be-all, end-all:

		// Pythagoras: a squared + b squared = c squared
		// Phi: Phi squared = Phi + 1
		// therefore:
		// a squared + b squared = Phi + 1
		// if a = 1, b squared = Phi
		// the hypotenuse = Sqrt(Phi + 1)
		// sinH = 1.0 / Sqrt(Phi + 1)
		// sinW = Phi / Sqrt(Phi + 1)

		float sinH;
		/// <summary>
		/// sinH and sinW stay zero until GetLabelBounds first needs them and calls
		/// CalculateGoldenValues.
		/// </summary>
		float sinW;

		public RadialProgressBarView(Context context)
			: base(context)
		{
		}

		/// <summary>
		/// Padding is in device-independent units. Changing it marks the layout dirty so the
		/// diameter and centre are recomputed on the next draw.
		/// </summary>
		public RectF Padding
		{
			get { return m_Padding; }
			set
			{
				if (m_Padding != value)
				{
					m_Padding = value;
					m_LayoutHasChanged = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Colour setters only invalidate, because colours are read at draw time and never feed the
		/// cached geometry.
		/// </summary>
		public Color BorderColor
		{ 
			get { return m_BorderColor; }
			set
			{
				if (m_BorderColor != value)
				{
					m_BorderColor = value;
					this.Invalidate();
				}
			}
		}

		public Color ProgressBarColor
		{
			get { return m_ProgressBarColor; }
			set
			{
				if (m_ProgressBarColor != value)
				{
					m_ProgressBarColor = value;
					this.Invalidate();
				}
			}
		}

		public Color ProgressBarBackgroundColor 
		{
			get { return m_ProgressBarBackgroundColor; }
			set
			{
				if (m_ProgressBarBackgroundColor != value)
				{
					m_ProgressBarBackgroundColor = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Thickness changes alter the ring radius and arc box, so they set the layout flag.
		/// </summary>
		public float BorderThickness
		{ 
			get { return m_BorderThickness; }
			set
			{
				if (m_BorderThickness != value)
				{
					m_BorderThickness = value;
					m_LayoutHasChanged = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Percentage from 0 to 100 cached by CalculatePercentComplete. It is stale until the next
		/// Redraw after a range or value change.
		/// </summary>
		protected float PercentComplete { get { return m_PercentComplete; } }

		/// <summary>
		/// Minimum, Maximum and Value set the progress-state flag, which makes Redraw recompute
		/// both the percentage and the dimensions.
		/// </summary>
		public float Minimum 
		{
			get { return m_Minimum; }
			set
			{
				if (m_Minimum != value)
				{
					m_Minimum = value;
					m_ProgressBarStateHasChanged = true;
					this.Invalidate();
				}
			}
		}
		public float Maximum 
		{
			get { return m_Maximum; }
			set
			{
				if (m_Maximum != value)
				{
					m_Maximum = value;
					m_ProgressBarStateHasChanged = true;
					this.Invalidate();
				}
			}
		}
		public float Value 
		{
			get { return m_Value; }
			set
			{
				if (m_Value != value)
				{
					m_Value = value;
					m_ProgressBarStateHasChanged = true;
					this.Invalidate();
				}
			}
		}

		public float StartAngle 
		{
			get { return m_StartAngle; }
			set
			{
				if (m_StartAngle != value)
				{
					m_StartAngle = value;
					m_ProgressBarStateHasChanged = true;
					this.Invalidate();
				}
			}
		}

		public float ProgressBarThickness 
		{
			get { return m_ProgressBarThickness; }
			set
			{
				if (m_ProgressBarThickness != value)
				{
					m_ProgressBarThickness = value;
					m_LayoutHasChanged = true;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Toggling the label only needs a repaint, since the label geometry is derived fresh from
		/// the cached ring size on each draw.
		/// </summary>
		public bool ShowLabel { 
			get { return m_ShowLabel; }
			set
			{
				if (m_ShowLabel != value)
				{
					m_ShowLabel = value;
					this.Invalidate();
				}
			}
		}

		// Value
		public string LabelValueFormatString
		{
			get { return m_LabelValueFormatString; }
			set
			{
				if (m_LabelValueFormatString != value)
				{
					m_LabelValueFormatString = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// True shows Value itself through the format string. False shows the fraction of the range
		/// instead (see GetLabelValueText).
		/// </summary>
		public bool LabelValueDisplayActualValue 
		{
			get { return m_LabelValueDisplayActualValue; }
			set
			{
				if (m_LabelValueDisplayActualValue != value)
				{
					m_LabelValueDisplayActualValue = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// A value of exactly 1.0 makes Redraw choose the single-label layout even when summary
		/// text exists.
		/// </summary>
		public float LabelValueHeight 
		{
			get { return m_LabelValueHeight; }
			set
			{
				if (m_LabelValueHeight != value)
				{
					m_LabelValueHeight = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// The font properties below write into the value and summary font fields that DrawText
		/// reads when it builds a typeface.
		/// </summary>
		public string LabelValueFontFamily 
		{
			get { return m_LabelValueFont.FontFamily; }
			set
			{
				if (m_LabelValueFont.FontFamily != value)
				{
					m_LabelValueFont.FontFamily = value;
					this.Invalidate();
				}
			}
		}

		public bool LabelValueFontBold 
		{
			get { return m_LabelValueFont.FontBold; }
			set
			{
				if (m_LabelValueFont.FontBold != value)
				{
					m_LabelValueFont.FontBold = value;
					this.Invalidate();
				}
			}
		}

		public bool LabelValueFontItalic 
		{
			get { return m_LabelValueFont.FontItalic; }
			set
			{
				if (m_LabelValueFont.FontItalic != value)
				{
					m_LabelValueFont.FontItalic = value;
					this.Invalidate();
				}
			}
		}

		public Color LabelValueColor 
		{
			get { return m_LabelValueFont.FontColor; }
			set
			{
				if (m_LabelValueFont.FontColor != value)
				{
					m_LabelValueFont.FontColor = value;
					this.Invalidate();
				}
			}
		}

		// Summary
		public string LabelSummaryText 
		{
			get { return m_LabelSummaryText; }
			set
			{
				if (m_LabelSummaryText != value)
				{
					m_LabelSummaryText = value;
					this.Invalidate();
				}
			}
		}

		public string LabelSummaryFontFamily 
		{
			get { return m_LabelSummaryFont.FontFamily; }
			set
			{
				if (m_LabelSummaryFont.FontFamily != value)
				{
					m_LabelSummaryFont.FontFamily = value;
					this.Invalidate();
				}
			}
		}

		public bool LabelSummaryFontBold 
		{
			get { return m_LabelSummaryFont.FontBold; }
			set
			{
				if (m_LabelSummaryFont.FontBold != value)
				{
					m_LabelSummaryFont.FontBold = value;
					this.Invalidate();
				}
			}
		}

		public bool LabelSummaryFontItalic 
		{
			get { return m_LabelSummaryFont.FontItalic; }
			set
			{
				if (m_LabelSummaryFont.FontItalic != value)
				{
					m_LabelSummaryFont.FontItalic = value;
					this.Invalidate();
				}
			}
		}

		public Color LabelSummaryColor 
		{
			get { return m_LabelSummaryFont.FontColor; }
			set
			{
				if (m_LabelSummaryFont.FontColor != value)
				{
					m_LabelSummaryFont.FontColor = value;
					this.Invalidate();
				}
			}
		}

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

			// All painting goes through Redraw so the dirty-flag checks run before any drawing.
			this.Redraw(canvas);
        }

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			// A new size changes the diameter and centre, so the geometry must be rebuilt on the
			// next draw.
			m_LayoutHasChanged = true;
		}

		/// <summary>
		/// Order matters: the percentage is updated first, then the geometry, and the flags are
		/// cleared only after both. The label path is picked by whether a summary applies. An empty
		/// summary, or a value height of 1.0, gives one centred value label.
		/// </summary>
		void Redraw(Canvas canvas)
		{

			if (m_ProgressBarStateHasChanged)
			{
				this.CalculatePercentComplete();
			}

			if (m_LayoutHasChanged || m_ProgressBarStateHasChanged)
			{
				this.CalculateDimensions();

				m_LayoutHasChanged = false;
				m_ProgressBarStateHasChanged = false;
			}

			this.DrawProgressBar(canvas);

			// labels
			if (m_ShowLabel)
            {
				if (string.IsNullOrEmpty(m_LabelSummaryText) || m_LabelValueHeight == 1.0f)
                {
					this.DrawLabel(canvas);
                }
                else
                {
					this.DrawLabels(canvas);
                }
			}

		}

		/// <summary>
		/// Clamps to 0 when Value is at or below Minimum and to 100 at or above Maximum. Otherwise
		/// it interpolates. Example: Minimum 0, Maximum 200, Value 50 gives 50 / 200 * 100 = 25.
		/// </summary>
		void CalculatePercentComplete()
		{
			if (this.Value <= this.Minimum)
            {
				m_PercentComplete = 0;
            }
			else if (this.Value >= this.Maximum)
            {
				m_PercentComplete = 100;
            }
            else
            {
				float total = this.Maximum - this.Minimum;
                if (total != 0)
                {
					m_PercentComplete = (this.Value - this.Minimum) / total * 100.0f;
                }
                else if (m_PercentComplete == this.Maximum)
                {
					m_PercentComplete = 100;
                }
                else
                {
					m_PercentComplete = 0;
                }
            }

		}

		/// <summary>
		/// Converts the unit-based sizes to pixels, then fits the largest square inside the padded
		/// area and centres it. Example: a 200x100 view with no padding, border 2 and bar 10 gives
		/// diameter 100, a box origin of (50, 0) and a centre of (100, 50). The radius is (100 - 4
		/// - 10) / 2 = 43, and the arc box runs from 57 to 143.
		/// </summary>
		void CalculateDimensions()
        {
			m_ProgressBarThickness_Pixels = ContextExtensions.ToPixels(this.Context, m_ProgressBarThickness);
			m_BorderThickness_Pixels = ContextExtensions.ToPixels(this.Context, m_BorderThickness);

			m_Padding_Pixels.Left = ContextExtensions.ToPixels(this.Context, this.Padding.Left);
			m_Padding_Pixels.Top = ContextExtensions.ToPixels(this.Context, this.Padding.Top);
			m_Padding_Pixels.Right = ContextExtensions.ToPixels(this.Context, this.Padding.Right);
			m_Padding_Pixels.Bottom = ContextExtensions.ToPixels(this.Context, this.Padding.Bottom);

			//1. Calculate diameter based on width and height, should be the smallest to ensure we are square
			m_Diameter = Math.Min((float)this.Width - (m_Padding_Pixels.Left + m_Padding_Pixels.Right),
				(float)this.Height - (m_Padding_Pixels.Top + m_Padding_Pixels.Bottom));
			//2. Get point that is the center of the whole thing.
			m_BoundingBoxLocation.X = ((float)this.Width - (m_Padding_Pixels.Left + m_Padding_Pixels.Right)) / 2 - m_Diameter / 2 + m_Padding_Pixels.Left;
			m_BoundingBoxLocation.Y = ((float)this.Height -(m_Padding_Pixels.Top+ m_Padding_Pixels.Bottom)) / 2 - m_Diameter / 2 + m_Padding_Pixels.Top;

			m_ProgressBarCenter.X = m_BoundingBoxLocation.X + m_Diameter / 2;
			m_ProgressBarCenter.Y = m_BoundingBoxLocation.Y + m_Diameter / 2;

            m_ProgressBarRadius = (m_Diameter - 2 * m_BorderThickness_Pixels - m_ProgressBarThickness_Pixels) / 2;
			m_ProgressBarBox.Left = m_BoundingBoxLocation.X + m_BorderThickness_Pixels + m_ProgressBarThickness_Pixels / 2;
			m_ProgressBarBox.Top = m_BoundingBoxLocation.Y + m_BorderThickness_Pixels + m_ProgressBarThickness_Pixels / 2;
			m_ProgressBarBox.Right = m_BoundingBoxLocation.X + m_Diameter - m_BorderThickness_Pixels - m_ProgressBarThickness_Pixels / 2;
			m_ProgressBarBox.Bottom = m_BoundingBoxLocation.Y + m_Diameter - m_BorderThickness_Pixels - m_ProgressBarThickness_Pixels / 2;
		}

		/// <summary>
		/// Nothing is drawn until the diameter is positive. A transparent background colour skips
		/// the background ring, and 0 percent skips the arc. Example: 25 percent sweeps 90 degrees
		/// from StartAngle.
		/// </summary>
		void DrawProgressBar(Canvas canvas)
        {
			if (m_Diameter > 0)
            {
                using (Paint paint = new Paint() { AntiAlias= true })
                {
					paint.SetStyle(Paint.Style.Stroke);
					paint.StrokeWidth = m_ProgressBarThickness_Pixels;

					if (this.ProgressBarBackgroundColor != Color.Transparent)
					{
						paint.Color = this.ProgressBarBackgroundColor;
						canvas.DrawCircle(m_ProgressBarCenter.X, m_ProgressBarCenter.Y, m_ProgressBarRadius, paint);
					}

					if (this.PercentComplete > 0)
					{
						paint.Color = this.ProgressBarColor;
						canvas.DrawArc(m_ProgressBarBox, m_StartAngle - 90, 360 * this.PercentComplete / 100, false, paint);
					}

					// borders
					paint.Color = this.BorderColor;
					paint.SetStyle(Paint.Style.Stroke);
					paint.StrokeWidth = m_BorderThickness_Pixels;

					// The two border circles sit at the radius plus and minus half of the bar and
					// border thicknesses. Each border stroke therefore touches the bar's outer or
					// inner edge. Example: radius 43, bar 10, border 2 gives strokes centred at 49
					// and 37.
					if (m_BorderThickness_Pixels > 0 && this.BorderColor != Color.Transparent)
					{

						canvas.DrawCircle(m_ProgressBarCenter.X, m_ProgressBarCenter.Y, m_ProgressBarRadius + (m_ProgressBarThickness_Pixels + m_BorderThickness_Pixels) / 2, paint);
						canvas.DrawCircle(m_ProgressBarCenter.X, m_ProgressBarCenter.Y, m_ProgressBarRadius - (m_ProgressBarThickness_Pixels + m_BorderThickness_Pixels) / 2, paint);

					}
				}

			}
        }

		/// <summary>
		/// Splits the label zone by LabelValueHeight. Example: zone top 40, bottom 140 and value
		/// height 0.75 split at 115. Each font size is the smaller of its slice height and its
		/// width divided by 0.6 per character. The summary is also capped at the value size times
		/// 0.25 / 0.75. The two slices are then rebuilt as a stack centred on the ring's centre.
		/// </summary>
		void DrawLabels(Canvas canvas)
        {
			// derive the overall text zone
			Rect zone = this.GetLabelBounds(canvas);
			if (zone == null) return;

			// split the zone by the value label's share of the height
			var heightSplit = zone.Top + (zone.Bottom - zone.Top) * m_LabelValueHeight;

			Rect valueRect = new Rect(zone.Left, zone.Top, zone.Right, (int)heightSplit);
			Rect summaryRect = new Rect(zone.Left, (int)heightSplit, zone.Right, zone.Bottom);

			float valueMaxHeight = valueRect.Height();
			float valueMaxWidth = valueRect.Width() / (0.6f * GetMaxLabelValueText().Length); // aspect ratio of a char 
			float valueFontSize = Math.Min(valueMaxHeight, valueMaxWidth);

			float summaryFontMaxSize = valueFontSize / m_LabelValueHeight * (1.0f - m_LabelValueHeight);
			float summaryMaxHeight = summaryRect.Height();
			float summaryMaxWidth = summaryRect.Width() / (0.6f * m_LabelSummaryText.Length); // aspect ratio of a char 
			float summaryFontSize = Math.Min(summaryFontMaxSize, Math.Min(summaryMaxHeight, summaryMaxWidth));

			float fontSize = valueFontSize + summaryFontSize;

			valueRect = new Rect(zone.Left, (int)(m_ProgressBarCenter.Y - fontSize / 2), zone.Right, (int)(m_ProgressBarCenter.Y - fontSize / 2 + valueFontSize));
			summaryRect = new Rect(zone.Left, (int)(m_ProgressBarCenter.Y - fontSize / 2 + valueFontSize), zone.Right, (int)(m_ProgressBarCenter.Y - fontSize / 2 + fontSize));

			this.DrawText(canvas, valueRect, m_LabelValueFont, valueFontSize, this.GetLabelValueText());
			this.DrawText(canvas, summaryRect, m_LabelSummaryFont, summaryFontSize, this.m_LabelSummaryText);
		}

		/// <summary>
		/// Sizes the value text to fit the whole zone. Width is estimated by treating each
		/// character as 0.6 of the font size wide.
		/// </summary>
		void DrawLabel(Canvas canvas)
        {
			// derive the overall text zone
			Rect textbounds = this.GetLabelBounds(canvas);
			if (textbounds == null) return;

			float maxHeight = textbounds.Height();
			float maxWidth = textbounds.Width()/(0.6f * GetMaxLabelValueText().Length); // aspect ratio of a char 

			float fontSize = Math.Min(maxHeight, maxWidth);

			this.DrawText(canvas, textbounds, m_LabelValueFont, fontSize, this.GetLabelValueText());

		}

		/// <summary>
		/// Horizontal centring comes from Align.Center at the bounds' centre X. GetTextBounds
		/// returns bounds relative to the baseline, so subtracting their centre Y puts the glyphs'
		/// visible middle on the bounds' centre. Example: glyph bounds from -30 to 0 move the
		/// baseline 15 pixels below centre.
		/// </summary>
		void DrawText(Canvas canvas, Rect bounds, RenderFontAttributes attributes, float fontSize, string text)
        {
			Paint paint = new Paint() { AntiAlias = true };

			// A blank family becomes null, which Typeface.Create treats as the default family.
			string family = string.IsNullOrWhiteSpace(attributes.FontFamily) ? null : attributes.FontFamily;
			var style = TypefaceStyle.Normal;
			if (attributes.FontBold) style |= TypefaceStyle.Bold;
			if (attributes.FontItalic) style |= TypefaceStyle.Italic;
			Typeface typeface = Typeface.Create(family, style);


			// start point
			float startX = bounds.ExactCenterX();
			float startY = bounds.ExactCenterY();

			paint.AntiAlias = true;
			paint.Color = attributes.FontColor;
			paint.TextSize = fontSize;
			paint.TextAlign = Paint.Align.Center;

			paint.SetTypeface(typeface);

			var measureBounds = new Rect();
			paint.GetTextBounds(text, 0, text.Length, measureBounds);

			canvas.DrawText(text, startX, startY - measureBounds.ExactCenterY(), paint);

		}

		/// <summary>
		/// With 1.618 as the ratio, h = sqrt(1 + 2.618) ≈ 1.902, so sinH ≈ 0.526 and sinW ≈ 0.851.
		/// A rectangle with those side fractions of a diameter has that diameter as its diagonal,
		/// so its corners touch the circle.
		/// </summary>
		void CalculateGoldenValues()
        {
			double h = Math.Sqrt(1 + Math.Pow(1.618, 2));

			sinH = (float)(1 / h);
			sinW = (float)(1.618 / h);
		}

        /// <summary>
        /// Returns null while the diameter is not positive, and both label methods then draw
        /// nothing.
        /// </summary>
        Rect GetLabelBounds(Canvas canvas)
        {
            Rect bounds = null;

            if (m_Diameter > 0)
            {
                if (sinH <= 0 || sinW <= 0)
                {
                    CalculateGoldenValues();
                }

                float left = 0.0f;
                float top = 0.0f;
                float right = 0.0f;
                float bottom = 0.0f;

                float width = 0.0f;
                float height = 0.0f;

                // Subtracts half the bar plus one border from the ring radius to reach the inner
                // border's inner edge, then doubles it. Example: radius 43, bar 10, border 2 and
                // no label padding give a diameter of 72, so the box is about 61 by 38 pixels.
                float radiusAdjusted = (m_ProgressBarRadius - (m_ProgressBarThickness_Pixels + (2 * m_BorderThickness_Pixels)) / 2 - m_LabelPadding) * 2;

				width = radiusAdjusted * sinW;
				height = radiusAdjusted * sinH;

				left = m_ProgressBarCenter.X - width / 2;
				top = m_ProgressBarCenter.Y - height / 2;

				right = left + width;
				bottom = top + height;

				bounds = new Rect((int)left, (int)top, (int)right, (int)bottom);
			}

			return bounds;
        }

		/// <summary>
		/// In fraction mode the range is divided out, not scaled to percent. Example: Minimum 0,
		/// Maximum 200, Value 50 formats 0.25 with the default format.
		/// </summary>
		string GetLabelValueText()
        {
			string text = string.Empty;

            if (m_LabelValueDisplayActualValue)
            {
				text = string.Format(m_LabelValueFormatString, m_Value);
            }
            else
            {
				text = string.Format(m_LabelValueFormatString, (m_Value - m_Minimum) / (m_Maximum - m_Minimum));
            }

			return text;
        }

		/// <summary>
		/// Builds the widest expected text, formatting Maximum or Math.PI as a sample. Fonts are
		/// sized from this text rather than the current value, so the label size stays steady as
		/// Value changes.
		/// </summary>
		string GetMaxLabelValueText()
        {
			string text = string.Empty;

			if (m_LabelValueDisplayActualValue)
			{
				text = string.Format(m_LabelValueFormatString, m_Maximum);
			}
			else
			{
				text = string.Format(m_LabelValueFormatString, Math.PI);
			}

			return text;
		}

	}
}
