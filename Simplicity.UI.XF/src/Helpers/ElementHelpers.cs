using Xamarin.Forms;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// Element helpers.
    /// </summary>
    public static class ElementHelpers
    {
        /// <summary>
        /// Where the element is on its page: its position plus that of each visual parent.
        /// </summary>
        public static Point GetElementLocation(VisualElement element)
        {
            double x = 0, y = 0;
            for (var current = element; current != null && !(current is Page); current = current.Parent as VisualElement)
            {
                x += current.X;
                y += current.Y;
            }

            return new Point(x, y);
        }
    }
}
