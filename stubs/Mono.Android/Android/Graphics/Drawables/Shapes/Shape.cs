// Stand-in for Android.Graphics.Drawables.Shapes.Shape and OvalShape (Mono.Android): the shapes a
// ShapeDrawable is made from.
namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape
	{
	}

	public class OvalShape : Shape
	{
	}
}
