using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// A <see cref="SmartLayout"/>'s measurement for one size constraint: the totals over its
    /// children and each visible child's data.
    /// </summary>
    public class SmartLayoutData
    {
        private List<SmartLayoutViewData> m_ViewData = new List<SmartLayoutViewData>();

        public double ConstrainedWidth { get; set; }
        public double ConstrainedHeight { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public double PreferredWidth { get; set; }
        public double PreferredHeight { get; set; }
        public double MinimumWidth { get; set; }
        public double MinimumHeight { get; set; }
        public double LayoutWidth { get; set; }
        public double LayoutHeight { get; set; }
        public double SpaceBeforeChildren { get; set; }
        public double SpaceAfterChildren { get; set; }
        public double SpaceBetweenChildren { get; set; }

        /// <summary>
        /// Sum of the Shrink weights of the children that can shrink.
        /// </summary>
        public double ShrinkCapacity { get; set; }

        /// <summary>
        /// Sum of the weights of the proportional children.
        /// </summary>
        public double GrowProportion { get; set; }

        /// <summary>
        /// Sum of the percent-remaining shares, as a fraction up to 1.
        /// </summary>
        public double GrowPercentage { get; set; }

        /// <summary>
        /// Sum of the percent-available values, up to 100.
        /// </summary>
        public double PercentAvailable { get; set; }

        public int VisibleChildCount { get; set; }

        /// <summary>
        /// Whether the children's layout sizes have been worked out.
        /// </summary>
        public bool IsFinalized { get; set; }

        /// <summary>
        /// The visible children's data, in placing order once reordered.
        /// </summary>
        public IEnumerable<SmartLayoutViewData> ViewData => m_ViewData;

        /// <summary>
        /// The data of the children whose basis has the given unit.
        /// </summary>
        public IEnumerable<SmartLayoutViewData> FilteredViewData(SmartLayoutUnitType unitType)
        {
            return m_ViewData.Where(x => x.Basis.UnitType == unitType);
        }

        /// <summary>
        /// Records a measured child.
        /// </summary>
        public void SetViewData(View view, SizeRequest sizeRequest, int index, int order, SmartLayoutBasis basis, bool canShrink, double shrink, bool canGrow, double grow)
        {
            m_ViewData.Add(new SmartLayoutViewData
            {
                View = view,
                Index = index,
                Order = order,
                Basis = basis,
                CanShrink = canShrink,
                Shrink = shrink,
                CanGrow = canGrow,
                Grow = grow,
                PreferredSize = sizeRequest.Request,
                MinimumSize = sizeRequest.Minimum
            });
        }

        /// <summary>
        /// Sorts the children by Order, then by position; reverse turns the result round.
        /// </summary>
        public void ReorderViewData(bool reverse)
        {
            var ordered = m_ViewData.OrderBy(x => x.Order).ThenBy(x => x.Index);
            m_ViewData = (reverse ? ordered.Reverse() : ordered).ToList();
        }
    }
}
