using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// What a <see cref="SmartLayout"/> works out for one child: its basis, whether it may grow or
    /// shrink, and its measured and placed sizes.
    /// </summary>
    public class SmartLayoutViewData
    {
        public View View { get; set; }

        /// <summary>
        /// Position among the layout's children.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// The child's SmartLayout.Order.
        /// </summary>
        public int Order { get; set; }

        public SmartLayoutBasis Basis { get; set; }

        public bool CanGrow { get; set; }

        public bool CanShrink { get; set; }

        public double Grow { get; set; }

        public double Shrink { get; set; }

        public bool IsVisible => View.IsVisible;

        public Size PreferredSize { get; set; }

        public Size MinimumSize { get; set; }

        public Size LayoutSize { get; set; }
    }
}
