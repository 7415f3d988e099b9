using System;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Simplicity.UI.XF;
using Simplicity.UI.XF.Android;

namespace RadialProgressBarExample
{
	/// <summary>
	/// Shows a RadialProgressBar (minimum, maximum and value from the command line; 0 100 25 when none)
	/// through its Android renderer, as the Android host would, and prints the calls drawn on the
	/// stand-in's recording canvas.
	/// </summary>
	static class Program
	{
		sealed class PhoneContext : Context
		{
		}

		static void Main(string[] args)
		{
			double[] values = args.Length == 3 ? args.Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray() : new double[] { 0, 100, 25 };
			var bar = new RadialProgressBar { Minimum = values[0], Maximum = values[1], Value = values[2] };

			var renderer = new RadialProgressBarRenderer(new PhoneContext());
			renderer.SetElement(bar);
			renderer.Layout(0, 0, 400, 400);
			var canvas = new Canvas();
			renderer.Draw(canvas);

			foreach (Canvas.RecordedCall call in canvas.Calls)
			{
				object[] a = call.Arguments;
				Console.WriteLine(FormattableString.Invariant(call.Name switch
				{
					nameof(Canvas.DrawCircle) => $"ring: centre ({a[0]}, {a[1]}), radius {a[2]}",
					nameof(Canvas.DrawArc) => $"arc: start {a[1]}, sweep {a[2]}",
					nameof(Canvas.DrawText) => $"label: \"{a[0]}\" at ({a[1]}, {a[2]})",
					_ => $"{call.Name}",
				}));
			}
		}
	}
}
