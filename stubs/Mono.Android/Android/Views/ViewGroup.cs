// Stand-in for Android.Views.ViewGroup (Mono.Android): holds child views and draws them after
// itself. Children are drawn without shifting the canvas, so they must be laid out at (0, 0), as
// the renderers here place their native control.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
	public abstract class ViewGroup : View
	{
		readonly List<View> m_Children = new List<View>();

		protected ViewGroup(Context context)
			: base(context)
		{
		}

		public virtual void AddView(View child)
		{
			m_Children.Add(child);
			this.Invalidate();
		}

		protected override void DispatchDraw(Canvas canvas)
		{
			foreach (View child in m_Children)
			{
				child.Draw(canvas);
			}
		}

		protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);
	}
}
