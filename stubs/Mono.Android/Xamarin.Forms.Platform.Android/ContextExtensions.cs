// Stand-in for Xamarin.Forms.Platform.Android.ContextExtensions (Xamarin.Forms.Platform.Android):
// device-independent units to pixels at the context's display density, rounded up as Xamarin.Forms
// does.
using System;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
	public static class ContextExtensions
	{
		public static float ToPixels(this Context self, double dp)
		{
			return (float)Math.Ceiling(dp * self.Resources.DisplayMetrics.Density);
		}
	}
}
