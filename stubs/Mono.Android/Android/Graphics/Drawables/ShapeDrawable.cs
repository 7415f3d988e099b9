// Stand-in for Android.Graphics.Drawables.ShapeDrawable (Mono.Android): a drawable made from a shape.
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
	public class ShapeDrawable
	{
		public ShapeDrawable(Shape s)
		{
			this.Shape = s;
		}

		public Shape Shape { get; set; }
	}
}
