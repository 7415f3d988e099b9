// Stand-in for Android.Views.View (Mono.Android): its place and size from Layout, OnSizeChanged when
// the size changes, Invalidate marking it dirty, and Draw running OnDraw then DispatchDraw.
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public class View
	{
		public View(Context context)
		{
			this.Context = context;
		}

		public Context Context { get; }

		public int Left { get; private set; }

		public int Top { get; private set; }

		public int Right { get; private set; }

		public int Bottom { get; private set; }

		public int Width
		{
			get { return this.Right - this.Left; }
		}

		public int Height
		{
			get { return this.Bottom - this.Top; }
		}

		/// <summary>
		/// True from an Invalidate until the view is next drawn.
		/// </summary>
		public bool IsDirty { get; private set; }

		public void Invalidate()
		{
			this.IsDirty = true;
		}

		public void Layout(int l, int t, int r, int b)
		{
			int oldWidth = this.Width;
			int oldHeight = this.Height;
			bool changed = l != this.Left || t != this.Top || r != this.Right || b != this.Bottom;

			this.Left = l;
			this.Top = t;
			this.Right = r;
			this.Bottom = b;

			if (this.Width != oldWidth || this.Height != oldHeight)
			{
				this.OnSizeChanged(this.Width, this.Height, oldWidth, oldHeight);
				this.Invalidate();
			}

			this.OnLayout(changed, l, t, r, b);
		}

		public virtual void Draw(Canvas canvas)
		{
			this.IsDirty = false;
			this.OnDraw(canvas);
			this.DispatchDraw(canvas);
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		protected virtual void DispatchDraw(Canvas canvas)
		{
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}
	}
}
