/*
 * Arranges visible children on a grid of square cells whose side comes from the width alone, so
 * the layout's height follows from how many rows the tiles fill. OnMeasure and LayoutChildren each
 * run PlaceTiles afresh, which packs tiles first-fit into a growing grid of taken cells;
 * GetCellSize turns the cell positions into sizes. Changes to ColumnCount, ColumnSpacing or a
 * child's attached Order, ColumnSpan or RowSpan invalidate the layout. Between SuspendLayout and
 * ResumeLayout every invalidation is kept as one pending flag and replayed once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// A grid of square tiles, ColumnCount wide. Children are placed by their Order, each on the
    /// first free cells, top row first, that fit its ColumnSpan and RowSpan; ColumnSpacing is
    /// kept between columns and between rows.
    /// </summary>
    public class TileLayout : Layout<View>
    {
        #region Parameters

        /// <summary>
        /// Children with equal Order keep their own sequence, since PlaceTiles sorts by this value
        /// and then by position.
        /// </summary>
        public static readonly BindableProperty OrderProperty = BindableProperty.CreateAttached(
            propertyName: "Order",
            returnType: typeof(int),
            declaringType: typeof(TileLayout),
            defaultValue: 0,
            propertyChanged: OnTilePropertyChanged);

        /// <summary>
        /// Values below 1 count as 1, and values above ColumnCount are cut to ColumnCount when
        /// tiles are placed.
        /// </summary>
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached(
            propertyName: "ColumnSpan",
            returnType: typeof(int),
            declaringType: typeof(TileLayout),
            defaultValue: 1,
            propertyChanged: OnTilePropertyChanged);

        /// <summary>
        /// Values below 1 count as 1; there is no upper bound, so one tile may add many rows.
        /// </summary>
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached(
            propertyName: "RowSpan",
            returnType: typeof(int),
            declaringType: typeof(TileLayout),
            defaultValue: 1,
            propertyChanged: OnTilePropertyChanged);

        /// <summary>
        /// Values below 1 are treated as 1 by GetCellSize and PlaceTiles.
        /// </summary>
        public static readonly BindableProperty ColumnCountProperty = BindableProperty.Create(
            propertyName: nameof(ColumnCount),
            returnType: typeof(int),
            declaringType: typeof(TileLayout),
            defaultValue: 2,
            propertyChanged: (bindable, oldValue, newValue) => ((TileLayout)bindable).InvalidateLayout());

        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(
            propertyName: nameof(ColumnSpacing),
            returnType: typeof(double),
            declaringType: typeof(TileLayout),
            defaultValue: 0d,
            propertyChanged: (bindable, oldValue, newValue) => ((TileLayout)bindable).InvalidateLayout());

        #endregion
        #region Fields

        /// <summary>
        /// While set, invalidations are not passed on but recorded in m_IsLayoutPending, which
        /// ResumeLayout clears before invalidating once.
        /// </summary>
        private bool m_IsLayoutSuspended;
        private bool m_IsLayoutPending;

        #endregion
        #region Properties

        public int ColumnCount
        {
            get { return (int)GetValue(ColumnCountProperty); }
            set { SetValue(ColumnCountProperty, value); }
        }

        public double ColumnSpacing
        {
            get { return (double)GetValue(ColumnSpacingProperty); }
            set { SetValue(ColumnSpacingProperty, value); }
        }

        #endregion
        #region Getters and Setters

        public static int GetOrder(BindableObject view) => (int)view.GetValue(OrderProperty);

        public static void SetOrder(BindableObject view, int value) => view.SetValue(OrderProperty, value);

        public static int GetColumnSpan(BindableObject view) => (int)view.GetValue(ColumnSpanProperty);

        public static void SetColumnSpan(BindableObject view, int value) => view.SetValue(ColumnSpanProperty, value);

        public static int GetRowSpan(BindableObject view) => (int)view.GetValue(RowSpanProperty);

        public static void SetRowSpan(BindableObject view, int value) => view.SetValue(RowSpanProperty, value);

        private static void OnTilePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((bindable as View)?.Parent as TileLayout)?.InvalidateLayout();
        }

        #endregion
        #region Suspending Layout

        /// <summary>
        /// Stops the layout from measuring and arranging again on each change, e.g. while many
        /// tiles are added; <see cref="ResumeLayout"/> does it once for all.
        /// </summary>
        public void SuspendLayout()
        {
            m_IsLayoutSuspended = true;
        }

        /// <summary>
        /// Lays the tiles out again if anything changed while suspended.
        /// </summary>
        public void ResumeLayout()
        {
            m_IsLayoutSuspended = false;
            if (m_IsLayoutPending)
            {
                // Cleared first so that a later ResumeLayout with no new changes does not
                // invalidate again.
                m_IsLayoutPending = false;
                InvalidateLayout();
            }
        }

        protected override void InvalidateLayout()
        {
            if (m_IsLayoutSuspended)
            {
                m_IsLayoutPending = true;
                return;
            }

            base.InvalidateLayout();
        }

        /// <summary>
        /// Child size changes are held back the same way as InvalidateLayout, sharing the one
        /// pending flag.
        /// </summary>
        protected override void OnChildMeasureInvalidated()
        {
            if (m_IsLayoutSuspended)
            {
                m_IsLayoutPending = true;
                return;
            }

            base.OnChildMeasureInvalidated();
        }

        #endregion
        #region Measuring and Arranging Children

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Cell size depends on width, so with unbounded width no finite size can be given and
            // the layout asks for none; heightConstraint is not used.
            if (double.IsInfinity(widthConstraint))
                return new SizeRequest(Size.Zero);

            var cells = PlaceTiles(out var rowCount);
            var cellSize = GetCellSize(widthConstraint);
            // Example: width 300, two columns and spacing 10 give cells of 145, and three rows
            // make 3*145 + 2*10 = 455. With no tiles the height is 0 rather than minus one
            // spacing.
            var height = rowCount > 0 ? rowCount * cellSize + (rowCount - 1) * ColumnSpacing : 0;

            return new SizeRequest(new Size(widthConstraint, height));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            var cellSize = GetCellSize(width);
            // Cells are square, so one step serves for columns and rows: in the example above, a
            // tile at column 1, row 2 starts 155 across and 310 down.
            var step = cellSize + ColumnSpacing;

            foreach (var tile in PlaceTiles(out _))
            {
                // A span covers its cells and the gaps between them: two columns of 145 with
                // spacing 10 make 300 wide.
                var bounds = new Rectangle(
                    x + tile.Column * step,
                    y + tile.Row * step,
                    tile.ColumnSpan * cellSize + (tile.ColumnSpan - 1) * ColumnSpacing,
                    tile.RowSpan * cellSize + (tile.RowSpan - 1) * ColumnSpacing);

                LayoutChildIntoBoundingRegion(tile.View, bounds);
            }
        }

        private double GetCellSize(double width)
        {
            var columns = Math.Max(1, ColumnCount);
            // Clamped at 0 so that spacing wider than the layout cannot give negative sizes.
            return Math.Max(0, (width - (columns - 1) * ColumnSpacing) / columns);
        }

        /// <summary>
        /// Gives each visible child, by Order, the first free cells that fit its spans. A span wider
        /// than the grid is cut to ColumnCount.
        /// </summary>
        private List<Tile> PlaceTiles(out int rowCount)
        {
            var columns = Math.Max(1, ColumnCount);
            var taken = new List<bool[]>();
            var tiles = new List<Tile>();
            rowCount = 0;

            // The index is taken after hidden children are filtered out, which keeps the relative
            // order of visible ones with equal Order.
            foreach (var child in Children.Where(c => c.IsVisible).Select((view, index) => (view, index))
                .OrderBy(c => GetOrder(c.view)).ThenBy(c => c.index).Select(c => c.view))
            {
                var tile = new Tile
                {
                    View = child,
                    ColumnSpan = Math.Min(Math.Max(1, GetColumnSpan(child)), columns),
                    RowSpan = Math.Max(1, GetRowSpan(child))
                };

                // Every tile searches from row 0, so a small tile placed later can fill a gap left
                // by an earlier wide one: with two columns, a 1x1 tile at (0,0) and a 2-wide tile
                // pushed to row 1 leave (0,1) for the next 1x1 tile. The loop ends because rows
                // beyond taken count as free and ColumnSpan never exceeds columns.
                for (var row = 0; ; row++)
                {
                    var column = FirstFreeColumn(taken, row, tile, columns);
                    if (column < 0)
                        continue;

                    tile.Row = row;
                    tile.Column = column;
                    for (var r = row; r < row + tile.RowSpan; r++)
                    {
                        // Rows are added on demand, so taken only covers rows that some tile
                        // reaches.
                        while (taken.Count <= r)
                            taken.Add(new bool[columns]);
                        for (var c = column; c < column + tile.ColumnSpan; c++)
                            taken[r][c] = true;
                    }
                    // Rows are counted by the lowest tile bottom, not the last tile placed, since
                    // earlier rows may be filled later.
                    rowCount = Math.Max(rowCount, row + tile.RowSpan);
                    tiles.Add(tile);
                    break;
                }
            }

            return tiles;
        }

        /// <summary>
        /// The leftmost column where the tile's cells from the given row on are all free, or -1.
        /// </summary>
        private static int FirstFreeColumn(List<bool[]> taken, int row, Tile tile, int columns)
        {
            for (var column = 0; column + tile.ColumnSpan <= columns; column++)
            {
                var isFree = true;
                // Rows past taken.Count hold nothing yet and so count as free; isFree stops the
                // scan at the first taken cell.
                for (var r = row; r < row + tile.RowSpan && r < taken.Count && isFree; r++)
                    for (var c = column; c < column + tile.ColumnSpan && isFree; c++)
                        isFree = !taken[r][c];
                if (isFree)
                    return column;
            }
            return -1;
        }

        /// <summary>
        /// One child's placement in cell units, filled in by PlaceTiles and turned into bounds by
        /// LayoutChildren.
        /// </summary>
        private class Tile
        {
            public View View;
            public int Row;
            public int Column;
            public int ColumnSpan;
            public int RowSpan;
        }

        #endregion
    }
}
