// Stand-in for Android.Content.Res.Resources (Mono.Android): only the display metrics.
using Android.Util;

namespace Android.Content.Res
{
	public class Resources
	{
		readonly DisplayMetrics m_DisplayMetrics = new DisplayMetrics();

		public virtual DisplayMetrics DisplayMetrics
		{
			get { return m_DisplayMetrics; }
		}
	}
}
