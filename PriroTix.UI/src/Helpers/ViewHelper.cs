namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Helper class for view calculations.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Gets the visible portion of an item inside the visible area of a scroll view.
        /// </summary>
        /// <returns>A value between 0 (not visible) and 1 (fully visible).</returns>
        public static double IsItemInScrollViewVisibleArea(double scrollViewPosition, double scrollViewBoundsHeight, double scrollViewBoundsOffsetTop, double scrollViewBoundsOffsetBottom, double itemBoundsTop, double itemBoundsHeight)
        {
            var visiblePortion = 0d;

            // The top offset moves the window start up and the bottom offset trims its height.
            // Example: position 100, height 500, no offsets gives a window from 100 to 600.
            var visibleTop = scrollViewPosition - scrollViewBoundsOffsetTop;
            var visibleBottom = visibleTop + (scrollViewBoundsHeight - scrollViewBoundsOffsetBottom);
            var itemBoundsBottom = itemBoundsTop + itemBoundsHeight;

            // Edges that only touch count as not visible. A zero-height item inside the window
            // takes the full branch, so the divisions below never see zero.
            if (visibleTop < itemBoundsBottom && visibleBottom > itemBoundsTop)
            {
                if (visibleTop <= itemBoundsTop && visibleBottom >= itemBoundsBottom)
                {
                    visiblePortion = 1d;
                }
                else if (visibleTop > itemBoundsTop)
                {
                    visiblePortion = 1d - (visibleTop - itemBoundsTop + (visibleBottom < itemBoundsBottom ? itemBoundsBottom - visibleBottom : 0d)) / itemBoundsHeight;
                }
                else if (visibleBottom < itemBoundsBottom)
                {
                    // Example: window 100 to 600, item top 550 with height 100 gives 1 - 50/100 =
                    // 0.5.
                    visiblePortion = 1d - (itemBoundsBottom - visibleBottom) / itemBoundsHeight;
                }
            }
            else
            {
                visiblePortion = 0d;
            }

            return visiblePortion;
        }
    }
}
