// Stand-in for Xamarin.Forms.Platform.Android.ViewRenderer<TView, TNativeView>
// (Xamarin.Forms.Platform.Android): shows a Xamarin.Forms view through one native control, which
// it holds, adds as its child and lays out over its whole area.
using Android.Content;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
	{
		protected ViewRenderer(Context context)
			: base(context)
		{
		}

		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			this.Control = control;
			this.AddView(control);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);

			if (this.Control != null)
			{
				this.Control.Layout(0, 0, r - l, b - t);
			}
		}
	}
}
