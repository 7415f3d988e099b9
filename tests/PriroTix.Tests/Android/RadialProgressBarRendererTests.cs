using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Android;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace PriroTix.Tests.Android
{
	/// <summary>
	/// A RadialProgressBar shown through its Android renderer and drawn onto the stand-in's
	/// recording canvas (400 x 400 px at 2 px per unit; the default bar is 10 units wide).
	/// </summary>
	public class RadialProgressBarRendererTests
	{
		sealed class PhoneContext : Context
		{
		}

		static RadialProgressBarRenderer Show(RadialProgressBar bar)
		{
			var renderer = new RadialProgressBarRenderer(new PhoneContext());
			renderer.SetElement(bar);
			renderer.Layout(0, 0, 400, 400);
			return renderer;
		}

		static List<Canvas.RecordedCall> Draw(RadialProgressBarRenderer renderer)
		{
			var canvas = new Canvas();
			renderer.Draw(canvas);
			return canvas.Calls;
		}

		[Fact]
		public void ValueInRange_DrawsRingArcShareAndLabel_AndRedrawsOnChange()
		{
			var bar = new RadialProgressBar { Minimum = 20, Maximum = 220, Value = 70, StartAngle = 30 };
			var renderer = Show(bar);

			var calls = Draw(renderer);

			Assert.Equal(new[] { "DrawCircle", "DrawArc", "DrawText" }, calls.ConvertAll(c => c.Name));
			// background ring: centred, on the stroke's centre line (400 - 20) / 2
			Assert.Equal(new object[] { 200f, 200f, 190f }, calls[0].Arguments);
			Assert.Equal(Paint.Style.Stroke, calls[0].Paint.GetStyle());
			Assert.Equal(20f, calls[0].Paint.StrokeWidth);
			Assert.Equal(bar.IndicatorBackgroundColor.ToAndroid(), calls[0].Paint.Color);
			// arc: from StartAngle (0 = 12 o'clock), 50 of a 200 range = a quarter turn
			Assert.Equal(30f - 90f, calls[1].Arguments[1]);
			Assert.Equal(90f, calls[1].Arguments[2]);
			Assert.Equal(bar.IndicatorColor.ToAndroid(), calls[1].Paint.Color);
			Assert.Equal("70", calls[2].Arguments[0]);

			bar.Value = 170;

			Assert.True(renderer.Control.IsDirty);
			calls = Draw(renderer);
			Assert.Equal(270f, calls[1].Arguments[2]);
			Assert.Equal("170", calls[2].Arguments[0]);
		}

		[Fact]
		public void ValuePastMaximum_DrawsFullTurnAndActualValue()
		{
			var calls = Draw(Show(new RadialProgressBar { Maximum = 200, Value = 250 }));

			Assert.Equal(-90f, calls[1].Arguments[1]);
			Assert.Equal(360f, calls[1].Arguments[2]);
			Assert.Equal("250", calls[2].Arguments[0]);
		}
	}
}
