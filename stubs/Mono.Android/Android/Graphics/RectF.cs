// Stand-in for Android.Graphics.RectF (Mono.Android): a float rectangle.
namespace Android.Graphics
{
	public class RectF
	{
		public RectF(float left, float top, float right, float bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		/// <summary>
		/// A null source throws here, whereas Android's copy constructor gives an all-zero
		/// rectangle.
		/// </summary>
		public RectF(RectF r)
			: this(r.Left, r.Top, r.Right, r.Bottom)
		{
		}

		public float Left { get; set; }

		public float Top { get; set; }

		public float Right { get; set; }

		public float Bottom { get; set; }
	}
}
