using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Simplicity.UI.XF.RadialProgressBar), typeof(Simplicity.UI.XF.Android.RadialProgressBarRenderer))]

namespace Simplicity.UI.XF.Android
{
	/// <summary>
	/// This renderer shows a RadialProgressBar on Android through a RadialProgressBarView. The
	/// element's properties are copied to the view, whose setters redraw it when a value changes.
	/// </summary>
	public class RadialProgressBarRenderer : ViewRenderer<RadialProgressBar, RadialProgressBarView>
	{
		public RadialProgressBarRenderer(Context context)
			: base(context)
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<RadialProgressBar> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				if (this.Control == null)
				{
					this.SetNativeControl(new RadialProgressBarView(this.Context));
				}

				this.UpdatePadding();
				this.UpdateProgressBar();
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			// The view compares each value with its own and redraws only on a change. Padding is a
			// new RectF each time, so it is copied only when it is the property that changed.
			if (e.PropertyName == RadialProgressBar.PaddingProperty.PropertyName)
			{
				this.UpdatePadding();
			}
			else
			{
				this.UpdateProgressBar();
			}
		}

		void UpdatePadding()
		{
			Thickness padding = this.Element.Padding;

			this.Control.Padding = new RectF((float)padding.Left, (float)padding.Top, (float)padding.Right, (float)padding.Bottom);
		}

		void UpdateProgressBar()
		{
			RadialProgressBar element = this.Element;
			RadialProgressBarView view = this.Control;

			view.BorderColor = element.BorderColor.ToAndroid();
			// The border is the outline, so a hidden outline takes no room.
			view.BorderThickness = element.IsOutlineVisible ? (float)element.BorderWidth : 0;
			view.ProgressBarColor = element.IndicatorColor.ToAndroid();
			view.ProgressBarBackgroundColor = element.IndicatorBackgroundColor.ToAndroid();
			view.ProgressBarThickness = (float)element.IndicatorWidth;

			view.Minimum = (float)element.Minimum;
			view.Maximum = (float)element.Maximum;
			view.Value = (float)element.Value;
			view.StartAngle = (float)element.StartAngle;

			view.ShowLabel = element.ShowLabel;

			view.LabelValueFormatString = GetFormatString(element.ValueLabelFormatString);
			view.LabelValueDisplayActualValue = element.ValueLabelDisplayFormat == RadialProgressBarDisplayFormat.ActualValue;
			view.LabelValueHeight = (float)element.ValueLabelProportionalHeight;
			view.LabelValueColor = element.ValueLabelTextColor.ToAndroid();
			view.LabelValueFontFamily = element.ValueLabelFontFamily;
			view.LabelValueFontBold = element.ValueLabelFontAttributes.HasFlag(FontAttributes.Bold);
			view.LabelValueFontItalic = element.ValueLabelFontAttributes.HasFlag(FontAttributes.Italic);

			view.LabelSummaryText = element.SummaryLabelText;
			view.LabelSummaryColor = element.SummaryLabelTextColor.ToAndroid();
			view.LabelSummaryFontFamily = element.SummaryLabelFontFamily;
			view.LabelSummaryFontBold = element.SummaryLabelFontAttributes.HasFlag(FontAttributes.Bold);
			view.LabelSummaryFontItalic = element.SummaryLabelFontAttributes.HasFlag(FontAttributes.Italic);
		}

		/// <summary>
		/// A leading "{}" is XAML's escape for a value that starts with a brace ("{}{0}", the
		/// element's default). The element keeps the string as given, so the escape is removed
		/// here before the view formats with it.
		/// </summary>
		static string GetFormatString(string format)
		{
			return format != null && format.StartsWith("{}") ? format.Substring(2) : format;
		}
	}
}
