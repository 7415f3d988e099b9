// Stand-in for Android.Util.DisplayMetrics (Mono.Android). The screen is fixed: an xhdpi phone, so
// one device-independent unit is two pixels.
namespace Android.Util
{
	public class DisplayMetrics
	{
		public float Density
		{
			get { return 2.0f; }
		}
	}
}
