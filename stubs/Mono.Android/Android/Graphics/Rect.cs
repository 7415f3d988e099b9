// Stand-in for Android.Graphics.Rect (Mono.Android): an integer rectangle.
namespace Android.Graphics
{
	public class Rect
	{
		public Rect()
		{
		}

		public Rect(int left, int top, int right, int bottom)
		{
			this.Set(left, top, right, bottom);
		}

		public int Left { get; set; }

		public int Top { get; set; }

		public int Right { get; set; }

		public int Bottom { get; set; }

		public void Set(int left, int top, int right, int bottom)
		{
			this.Left = left;
			this.Top = top;
			this.Right = right;
			this.Bottom = bottom;
		}

		public int Width()
		{
			return this.Right - this.Left;
		}

		public int Height()
		{
			return this.Bottom - this.Top;
		}

		public float ExactCenterX()
		{
			return (this.Left + this.Right) * 0.5f;
		}

		public float ExactCenterY()
		{
			return (this.Top + this.Bottom) * 0.5f;
		}
	}
}
