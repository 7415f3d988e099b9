// Stand-in for Android.Graphics.PointF (Mono.Android): a float point.
namespace Android.Graphics
{
	public class PointF
	{
		public PointF(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		public float X { get; set; }

		public float Y { get; set; }
	}
}
