/*
 * Arranges its visible children in a single line along one axis, horizontally for Row and
 * RowReverse and vertically otherwise, sizing each child from three attached properties: Order,
 * Basis and Shrink. Every size query goes through GetLayoutData, which looks up a cache keyed by
 * the size constraint. On a miss, it measures the children, then refines Ratio, PercentAvailable
 * and Auto children in that order. When both dimensions are finite, it also finalizes the layout:
 * reordering, growing or shrinking, justifying and computing the total size. OnMeasure reports the
 * cached preferred and minimum totals, and the arrange override positions children one after
 * another from the finalized data. Any invalidation clears the whole cache, so the next pass
 * recomputes everything.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
	/// <summary>
	/// Children are placed one after another on the main axis with no wrapping; the cross axis only
	/// takes the largest child size.
	/// </summary>
	public class SmartLayout : Layout<View>
	{
		#region Parameters

		/// <summary>
		/// Per-child Order, read during measurement and stored with that child's view data;
		/// defaults to 0.
		/// </summary>
		public static readonly BindableProperty OrderProperty = BindableProperty.CreateAttached(
			propertyName: "Order",
			returnType: typeof(int),
			declaringType: typeof(SmartLayout),
			defaultValue: 0,
			defaultBindingMode: BindingMode.OneWay
		);

		/// <summary>
		/// Per-child Basis, which decides how the main-axis size is obtained (Absolute, Auto,
		/// Proportional, Ratio or one of the percent units); defaults to SmartLayoutBasis.Auto.
		/// </summary>
		public static readonly BindableProperty BasisProperty = BindableProperty.CreateAttached(
			propertyName: "Basis",
			returnType: typeof(SmartLayoutBasis),
			declaringType: typeof(SmartLayout),
			defaultValue: SmartLayoutBasis.Auto,
			defaultBindingMode: BindingMode.OneWay,
			propertyChanged: OnBasisChanged
		);

		/// <summary>
		/// Per-child shrink weight, defaulting to 1. MeasureChildren forces it to 0 for Absolute,
		/// PercentDisplay, PercentAvailable and Ratio bases, so only Auto, Proportional and
		/// PercentRemaining children can give up space.
		/// </summary>
		public static readonly BindableProperty ShrinkProperty = BindableProperty.CreateAttached(
			propertyName: "Shrink",
			returnType: typeof(double),
			declaringType: typeof(SmartLayout),
			defaultValue: 1d,
			defaultBindingMode: BindingMode.OneWay
		);

		#endregion
		#region Properties

		/// <summary>
		/// Selects the main axis. Row and RowReverse use width; every other value, including
		/// unlisted ones, falls to the default branch and uses height. It is a plain property with
		/// no change notification.
		/// </summary>
		public SmartLayoutDirection Direction { get; set; } = SmartLayoutDirection.Column;
		public SmartLayoutBasis Basis { get; set; } = new SmartLayoutBasis();
		public Color BoundsColor { get; set; } = Color.Magenta;
		#endregion
		#region Constructor

		public SmartLayout()
		{
		}

		#endregion
		#region Layout Optimization

		private bool debugSmartLayout;
		/// <summary>
		/// Layout results keyed by the size they were computed for. Entries are added in
		/// MeasureChildren and mutated by later steps; the cache is emptied on child measure
		/// invalidation, layout invalidation and ForceLayoutSize.
		/// </summary>
		private readonly SmartLayoutCache<SmartLayoutData> m_Cache = new SmartLayoutCache<SmartLayoutData>();
		/// <summary>
		/// Size last passed to the arrange override. It starts at zero, so GetCurrentLayoutData
		/// called before any arrange computes data for a zero-sized constraint.
		/// </summary>
		private Size m_CurrentLayoutSize = Size.Zero;

		#endregion
		#region Layout Properties

		/// <summary>
		/// Gap between adjacent visible children, subtracted (visible count minus one) times from
		/// the main-axis space before growing or justifying.
		/// </summary>
		public double Spacing { get; set; }
		/// <summary>
		/// Decides where leftover main-axis space goes after growing. With Start, JustifyChildren
		/// is not called, so no leading or trailing space is set.
		/// </summary>
		public SmartLayoutJustify JustifyContent { get; set; }
		public bool ShowBounds { get; set; }
		public bool DebugOutput { get; set; }

		#endregion
		#region Getters and Setters

		public static int GetOrder(BindableObject view)
		{
			return (int)view.GetValue(OrderProperty);
		}

		public static void SetOrder(BindableObject view, int value)
		{
			view.SetValue(OrderProperty, value);
		}

		public static SmartLayoutBasis GetBasis(BindableObject view)
		{
			return (SmartLayoutBasis)view.GetValue(BasisProperty);
		}

		public static void SetBasis(BindableObject view, SmartLayoutBasis value)
		{
			view.SetValue(BasisProperty, value);
		}

		private static void OnBasisChanged(BindableObject bindable, object oldValue, object newValue)
		{

		}

		public static double GetShrink(BindableObject view)
		{
			return (double)view.GetValue(ShrinkProperty);
		}

		public static void SetShrink(BindableObject view, double value)
		{
			view.SetValue(ShrinkProperty, value);
		}

		#endregion
		#region Measuring and Arranging Children

		/// <summary>
		/// Cached results depend on child sizes, so any child measure change drops every entry.
		/// </summary>
		protected override void OnChildMeasureInvalidated()
		{
			base.OnChildMeasureInvalidated();

			m_Cache.Clear();
		}

		/// <summary>
		/// Clears the cache before ForceLayout so the forced arrange re-measures instead of reusing
		/// stale data.
		/// </summary>
		public void ForceLayoutSize()
		{
			m_Cache.Clear();
			ForceLayout();
		}

		protected override void InvalidateLayout()
		{
			base.InvalidateLayout();

			m_Cache.Clear();
		}

		/// <summary>
		/// Reports the accumulated preferred size as the request and the accumulated minimum as the
		/// minimum. With no visible children it returns a default, zero-sized request.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			var sizeConstraint = new Size(widthConstraint, heightConstraint);
			var layoutData = GetLayoutData(sizeConstraint);

			if (layoutData.VisibleChildCount > 0)
				return new SizeRequest(new Size(layoutData.PreferredWidth, layoutData.PreferredHeight), new Size(layoutData.MinimumWidth, layoutData.MinimumHeight));

			return new SizeRequest();
		}

		/// <summary>
		/// Returns data for the size of the last arrange, computing and caching it if that entry
		/// was cleared.
		/// </summary>
		public SmartLayoutData GetCurrentLayoutData()
		{
			return GetLayoutData(m_CurrentLayoutSize);
		}

		/// <summary>
		/// The step order matters. MeasureChildren sets the initial totals and stores the object in
		/// the cache, so every later step mutates the cached entry. Ratio children need the
		/// cross-axis total from measurement, percent children need the totals of their siblings,
		/// and Auto children are re-measured against the cross size those steps settled.
		/// </summary>
		private SmartLayoutData GetLayoutData(Size size)
		{
			var layoutData = m_Cache[size];
			if (layoutData == null)
			{
				layoutData = MeasureChildren(size);
				DebugCheckLayout("MeasureChildren", layoutData);

				AdjustChildren_Ratio(layoutData);
				DebugCheckLayout("AdjustChildren_Ratio", layoutData);

				AdjustChildren_PercentAvailable(layoutData);
				DebugCheckLayout("AdjustChildren_PercentAvailable", layoutData);

				AdjustChildren_Auto(layoutData);
				DebugCheckLayout("AdjustChildren_Auto", layoutData);

				// FinalizeLayout takes the main-axis constraint as its available space, so an
				// infinite measure (common when a parent offers unbounded room) is left
				// unfinalized; the arrange override finalizes it later for a finite size.
				if (!double.IsInfinity(size.Width) && !double.IsInfinity(size.Height))
				{
					FinalizeLayout(layoutData);
				}
				DebugCheckLayout("GetLayoutData", layoutData);

				DebugLayout(layoutData);
			}
			return layoutData;
		}

		/// <summary>
		/// Measures each visible child once, with MeasureFlags.IncludeMargins, and accumulates
		/// layout totals. The main axis sums sizes, while the cross axis keeps the maximum.
		/// Available size starts at the constraint and is reduced only by children whose main size
		/// is already fixed here. Hidden children are skipped entirely, but the index passed to
		/// SetViewData is the child's position in Children, hidden ones included.
		/// </summary>
		public SmartLayoutData MeasureChildren(Size sizeConstraint)
		{
			var layoutData = new SmartLayoutData();

			layoutData.ConstrainedWidth = sizeConstraint.Width;
			layoutData.ConstrainedHeight = sizeConstraint.Height;
			layoutData.AvailableWidth = sizeConstraint.Width;
			layoutData.AvailableHeight = sizeConstraint.Height;
			layoutData.SpaceBetweenChildren = Spacing;
			for (var index = 0; index < Children.Count; index++)
			{
				var child = Children[index];

				if (child.IsVisible)
				{
					var order = GetOrder(child);
					var basis = GetBasis(child);
					var shrink = GetShrink(child);

					SizeRequest sizeRequest;
					bool canShrink = false;
						switch (Direction)
						{
							case SmartLayoutDirection.Row:
							case SmartLayoutDirection.RowReverse:
								// An Absolute basis pins both request and minimum width to the
								// basis value and zeroes shrink, making the child rigid.
								if (basis.IsAbsolute)
								{
									shrink = 0.0;
									sizeRequest = child.Measure(basis.Value, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(basis.Value, sizeRequest.Request.Height);
									sizeRequest.Minimum = new Size(basis.Value, sizeRequest.Minimum.Height);
									layoutData.PreferredWidth += basis.Value;
									layoutData.AvailableWidth -= basis.Value;
								}
								else if (basis.UnitType == SmartLayoutUnitType.PercentDisplay)
								{
									// The width comes from a percentage of the display. For
									// example, a display 1080 pixels wide at density 3 gives 360
									// units, so a value of 50 yields 180.
									shrink = 0.0;
									var sizeValue = GetConstrainedPercentWindowSize(basis.Value);
									sizeRequest = child.Measure(sizeValue, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(sizeValue, sizeRequest.Request.Height);
									sizeRequest.Minimum = new Size(sizeValue, sizeRequest.Minimum.Height);
									layoutData.PreferredWidth += sizeValue;
									layoutData.AvailableWidth -= sizeValue;
								}
								else if (basis.UnitType == SmartLayoutUnitType.PercentAvailable)
								{
									// Width is zeroed here, so the child adds nothing to the
									// totals; AdjustChildren_PercentAvailable assigns its real
									// width once its siblings are known.
									shrink = 0.0;
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(0.0, sizeRequest.Request.Height);
									sizeRequest.Minimum = new Size(0.0, sizeRequest.Minimum.Height);
								}
								else if (basis.UnitType == SmartLayoutUnitType.Ratio)
								{
									// Measured at natural width for now; AdjustChildren_Ratio
									// later replaces this width and corrects the totals by the
									// difference.
									shrink = 0.0;
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									layoutData.PreferredWidth += sizeRequest.Request.Width;
									layoutData.AvailableWidth -= sizeRequest.Request.Width;
								}
								else
								{
									// Auto, Proportional and PercentRemaining children keep their
									// natural width and their shrink weight.
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									layoutData.PreferredWidth += sizeRequest.Request.Width;
									layoutData.AvailableWidth -= sizeRequest.Request.Width;
								}

								// A vertically filling child in a bounded layout requests the full
								// height, which also raises the layout's PreferredHeight to that
								// height.
								if (!double.IsInfinity(sizeConstraint.Height))
								{
									if (child.VerticalOptions.Alignment == LayoutAlignment.Fill)
									{
									sizeRequest.Request = new Size(sizeRequest.Request.Width, sizeConstraint.Height);
								}
								}

								if (sizeRequest.Request.Height > layoutData.PreferredHeight)
									layoutData.PreferredHeight = sizeRequest.Request.Height;

								// Only a child with positive weight and room between minimum and
								// request can shrink. For example, request 120, minimum 80 and
								// shrink 1 adds 1 to ShrinkCapacity and 80 to MinimumWidth.
								// Otherwise the minimum is raised to the request, so the child
								// counts as rigid.
								if (shrink > 0.0 && sizeRequest.Minimum.Width < sizeRequest.Request.Width)
								{
									canShrink = true;
									layoutData.ShrinkCapacity += shrink;
								}
								else
								{
									sizeRequest.Minimum = sizeRequest.Request;
								}
								layoutData.MinimumWidth += sizeRequest.Minimum.Width;
								if (sizeRequest.Minimum.Height > layoutData.MinimumHeight)
									layoutData.MinimumHeight = sizeRequest.Minimum.Height;

								break;
							// The column branch mirrors the row branch with width and height
							// swapped.
							default:
							case SmartLayoutDirection.Column:
							case SmartLayoutDirection.ColumnReverse:
								if (basis.IsAbsolute)
								{
									shrink = 0.0;
									sizeRequest = child.Measure(sizeConstraint.Width, basis.Value, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(sizeRequest.Request.Width, basis.Value);
									sizeRequest.Minimum = new Size(sizeRequest.Minimum.Width, basis.Value);
									layoutData.PreferredHeight += basis.Value;
									layoutData.AvailableHeight -= basis.Value;
								}
								else if (basis.UnitType == SmartLayoutUnitType.PercentDisplay)
								{
									shrink = 0.0;
									var sizeValue = GetConstrainedPercentWindowSize(basis.Value);
									sizeRequest = child.Measure(sizeConstraint.Width, sizeValue, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(sizeRequest.Request.Width, sizeValue);
									sizeRequest.Minimum = new Size(sizeRequest.Minimum.Width, sizeValue);
									layoutData.PreferredHeight += sizeValue;
									layoutData.AvailableHeight -= sizeValue;
								}
								else if (basis.UnitType == SmartLayoutUnitType.PercentAvailable)
								{
									shrink = 0.0;
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									sizeRequest.Request = new Size(sizeRequest.Request.Width, 0.0);
									sizeRequest.Minimum = new Size(sizeRequest.Minimum.Width, 0.0);
								}
								else if (basis.UnitType == SmartLayoutUnitType.Ratio)
								{
									shrink = 0.0;
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									layoutData.PreferredHeight += sizeRequest.Request.Height;
									layoutData.AvailableHeight -= sizeRequest.Request.Height;
								}
								else
								{
									sizeRequest = child.Measure(sizeConstraint.Width, sizeConstraint.Height, MeasureFlags.IncludeMargins);
									layoutData.PreferredHeight += sizeRequest.Request.Height;
									layoutData.AvailableHeight -= sizeRequest.Request.Height;
								}

								// A horizontally filling child in a bounded layout requests the
								// full width, raising PreferredWidth to the constraint.
								if (!double.IsInfinity(sizeConstraint.Width))
								{
									if (child.HorizontalOptions.Alignment == LayoutAlignment.Fill)
									{
									sizeRequest.Request = new Size(sizeConstraint.Width, sizeRequest.Request.Height);
								}
								}

								if (sizeRequest.Request.Width > layoutData.PreferredWidth)
									layoutData.PreferredWidth = sizeRequest.Request.Width;

								if (shrink > 0.0 && sizeRequest.Minimum.Height < sizeRequest.Request.Height)
								{
									canShrink = true;
									layoutData.ShrinkCapacity += shrink;
								}
								else
								{
									sizeRequest.Minimum = sizeRequest.Request;
								}
								layoutData.MinimumHeight += sizeRequest.Minimum.Height;
								if (sizeRequest.Minimum.Width > layoutData.MinimumWidth)
									layoutData.MinimumWidth = sizeRequest.Minimum.Width;
								break;
						}

						// Growth shares are derived from the basis. A Proportional value is a
						// weight added to GrowProportion. A PercentRemaining value becomes a
						// fraction capped at 1, and the running total is capped at 1 too. For
						// example, two 70% children store 0.7 each while GrowPercentage stops at
						// 1.0.
						var growProportion = 0.0;
						bool canGrow = false;
						if (basis.IsProportional && basis.Value > 0.0)
						{
							growProportion = basis.Value;
							layoutData.GrowProportion += growProportion;
							canGrow = true;
						}
						else if (basis.UnitType == SmartLayoutUnitType.PercentRemaining && basis.Value > 0.0)
						{
							growProportion = Math.Min(basis.Value / 100.0, 1.0);
							layoutData.GrowPercentage = Math.Min(layoutData.GrowPercentage + growProportion, 1.0);
							canGrow = true;
						}
						else if (basis.UnitType == SmartLayoutUnitType.PercentAvailable && basis.Value > 0.0)
						{
							// PercentAvailable children never grow; their percentages are summed,
							// capped at 100, for AdjustChildren_PercentAvailable.
							growProportion = 0.0;
							canGrow = false;
							layoutData.PercentAvailable = Math.Min(layoutData.PercentAvailable + basis.Value, 100.0);
						}
						else
						{
							growProportion = 0.0;
							canGrow = false;
						}

					layoutData.VisibleChildCount++;
					layoutData.SetViewData(child, sizeRequest, index, order, basis, canShrink, shrink, canGrow, growProportion);
				}
			}
			// The object is cached before the adjustment steps run, so those steps update this
			// same cached entry.
			m_Cache[sizeConstraint] = layoutData;
			return layoutData;
		}

		/// <summary>
		/// Takes the main-axis constraint as the space to fill and passes a reverse flag, set for
		/// RowReverse and ColumnReverse, to ReorderViewData before any sizing. After base sizes are
		/// subtracted, positive space is handed to growing and then justification; negative space
		/// is taken back by shrinking. Comparisons round to five decimals so floating-point residue
		/// is not treated as overflow.
		/// </summary>
		private void FinalizeLayout(SmartLayoutData layoutData)
		{
			double availableSize;
			var reverse = false;

			switch (Direction)
			{
				case SmartLayoutDirection.Row:
					availableSize = layoutData.ConstrainedWidth;
					break;
				case SmartLayoutDirection.RowReverse:
				availableSize = layoutData.ConstrainedWidth;
					reverse = true;
					break;
				default:
				case SmartLayoutDirection.Column:
					availableSize = layoutData.ConstrainedHeight;
					break;
				case SmartLayoutDirection.ColumnReverse:
					reverse = true;
				availableSize = layoutData.ConstrainedHeight;
					break;
			}
			layoutData.ReorderViewData(reverse);

			LayoutChildren(layoutData, ref availableSize);
			if (Math.Round(availableSize, 5) > 0.0)
			{
				GrowChildren(layoutData, ref availableSize);
				if (JustifyContent != SmartLayoutJustify.Start && Math.Round(availableSize, 5) > 0.0)
				{
					JustifyChildren(layoutData, availableSize);
				}
			}
			else if (Math.Round(availableSize, 5) < 0.0)
			{
				// Each shrink pass clamps children at their minimum and carries the unmet deficit
				// over. Passes repeat until the remainder stops changing, which ends the loop when
				// nothing can shrink further or ShrinkCapacity is zero.
				var lastShrinkSize = 0.0;
				while (lastShrinkSize != availableSize)
				{
					lastShrinkSize = availableSize;
					ShrinkChildren(layoutData, ref availableSize);
				}
			}
			// IsFinalized stops the arrange override from running FinalizeLayout again on this
			// cached entry.
			CalculateLayoutSize(layoutData);
			layoutData.IsFinalized = true;
		}

		/// <summary>
		/// Uses the cached data for the arrange size; when the measure used the same size, this is
		/// a cache hit. It finalizes that entry here if it is not already finalized. Children are
		/// placed from the origin plus SpaceBeforeChildren, and each position advances by the
		/// child's size plus SpaceBetweenChildren.
		/// </summary>
		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			var layoutData = GetLayoutData(new Size(width, height));
			m_CurrentLayoutSize = new Size(width, height);
			if (layoutData.VisibleChildCount > 0)
			{
				var xPosition = x;
				var yPosition = y;
				if (!layoutData.IsFinalized)
				{
					FinalizeLayout(layoutData);
				}
				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						xPosition += layoutData.SpaceBeforeChildren;
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						yPosition += layoutData.SpaceBeforeChildren;
						break;
				}

				foreach (var viewData in layoutData.ViewData)
				{
					var child = viewData.View;
					// View data was captured at measure time, so a child hidden since then is
					// skipped and takes no space.
					if (child.IsVisible)
					{
						switch (Direction)
						{
							case SmartLayoutDirection.Row:
							case SmartLayoutDirection.RowReverse:
								LayoutChildIntoBoundingRegion(child, new Rectangle(new Point(xPosition, yPosition), viewData.LayoutSize));
								xPosition += viewData.LayoutSize.Width + layoutData.SpaceBetweenChildren;
								break;
							default:
							case SmartLayoutDirection.Column:
							case SmartLayoutDirection.ColumnReverse:
								LayoutChildIntoBoundingRegion(child, new Rectangle(new Point(xPosition, yPosition), viewData.LayoutSize));
								yPosition += viewData.LayoutSize.Height + layoutData.SpaceBetweenChildren;
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sums main-axis sizes of children with a positive size and takes the largest cross size.
		/// Spacing and justification space are added only for more than one visible child. The
		/// result is then raised to any finite constraint. For example, row widths 100 and 50 with
		/// spacing 10 give 160, which becomes 300 under a width constraint of 300.
		/// </summary>
		private void CalculateLayoutSize(SmartLayoutData layoutData)
		{
			layoutData.LayoutWidth = 0.0;
			layoutData.LayoutHeight = 0.0;

			foreach (var viewData in layoutData.ViewData)
			{
				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						if (viewData.LayoutSize.Width > 0.0)
						{
							layoutData.LayoutWidth += viewData.LayoutSize.Width;
							if (viewData.LayoutSize.Height > layoutData.LayoutHeight)
								layoutData.LayoutHeight = viewData.LayoutSize.Height;
						}
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						if (viewData.LayoutSize.Height > 0.0)
						{
							layoutData.LayoutHeight += viewData.LayoutSize.Height;
							if (viewData.LayoutSize.Width > layoutData.LayoutWidth)
								layoutData.LayoutWidth = viewData.LayoutSize.Width;
						}
						break;
				}
			}

			if (layoutData.VisibleChildCount > 1)
			{
				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						layoutData.LayoutWidth += layoutData.SpaceBeforeChildren + layoutData.SpaceAfterChildren;
						layoutData.LayoutWidth += layoutData.SpaceBetweenChildren * (layoutData.VisibleChildCount - 1);
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						layoutData.LayoutHeight += layoutData.SpaceBeforeChildren + layoutData.SpaceAfterChildren;
						layoutData.LayoutHeight += layoutData.SpaceBetweenChildren * (layoutData.VisibleChildCount - 1);
						break;
				}
			}

			if (!double.IsInfinity(layoutData.ConstrainedWidth) && layoutData.LayoutWidth < layoutData.ConstrainedWidth)
				layoutData.LayoutWidth = layoutData.ConstrainedWidth;

			if (!double.IsInfinity(layoutData.ConstrainedHeight) && layoutData.LayoutHeight < layoutData.ConstrainedHeight)
				layoutData.LayoutHeight = layoutData.ConstrainedHeight;
		}

		/// <summary>
		/// Assigns each child its starting LayoutSize. The main axis takes the basis size (the
		/// Absolute value, the display percentage, or the adjusted preferred size for the other
		/// units). The cross axis takes the larger of the layout's and the child's preferred cross
		/// size. For example, a constraint of 400 with children of 100 and 150 and spacing 10
		/// leaves 140 to grow into.
		/// </summary>
		private void LayoutChildren(SmartLayoutData layoutData, ref double availableSize)
		{
			foreach (var child in layoutData.ViewData)
			{
				var basisSize = 0.0;
				switch (child.Basis.UnitType)
				{
					case SmartLayoutUnitType.Absolute:
						basisSize = child.Basis.Value;
						break;
					case SmartLayoutUnitType.Auto:
					case SmartLayoutUnitType.Proportional:
						basisSize = GetConstrainedSize(child.PreferredSize);
						break;
					case SmartLayoutUnitType.PercentRemaining:
						basisSize = GetConstrainedSize(child.PreferredSize);
						break;
					case SmartLayoutUnitType.PercentAvailable:
						basisSize = GetConstrainedSize(child.PreferredSize);
						break;
					case SmartLayoutUnitType.PercentDisplay:
						basisSize = GetConstrainedPercentWindowSize(child.Basis.Value);
						break;
					case SmartLayoutUnitType.Ratio:
						basisSize = GetConstrainedSize(child.PreferredSize);
						break;
				};

				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						child.LayoutSize = new Size(basisSize, Math.Max(layoutData.PreferredHeight, child.PreferredSize.Height));
						availableSize = availableSize - basisSize;
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						child.LayoutSize = new Size(Math.Max(layoutData.PreferredWidth, child.PreferredSize.Width), basisSize);
						availableSize = availableSize - basisSize;
						break;
				}
			}

			if (layoutData.VisibleChildCount > 1)
			{
				availableSize = availableSize - Spacing * (layoutData.VisibleChildCount - 1);
			}
		}

		/// <summary>
		/// Picks the main-axis component of a size.
		/// </summary>
		private double GetConstrainedSize(Size size)
		{
			switch (Direction)
			{
				case SmartLayoutDirection.Row:
				case SmartLayoutDirection.RowReverse:
					return size.Width;
				default:
				case SmartLayoutDirection.Column:
				case SmartLayoutDirection.ColumnReverse:
					return size.Height;
			}
		}

		/// <summary>
		/// Display pixels divided by density give device-independent units, of which the given
		/// percentage is taken. For example, a height of 2400 at density 3 gives 800, so 25% yields
		/// 200. The display info is read on every call.
		/// </summary>
		private double GetConstrainedPercentWindowSize(double percent)
		{
			switch (Direction)
			{
				case SmartLayoutDirection.Row:
				case SmartLayoutDirection.RowReverse:
					return ((DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) * percent) / 100.0;
				default:
				case SmartLayoutDirection.Column:
				case SmartLayoutDirection.ColumnReverse:
					return ((DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density) * percent) / 100.0;
			}
		}

		/// <summary>
		/// Spreads the negative remainder over shrinkable children by weight, dividing by the
		/// weight not yet processed so the last child absorbs the rest. For example, with -30 and
		/// two children of weight 1, the first gets -30*1/2 = -15 and the second -15*1/1 = -15. A
		/// child clamped at its minimum leaves its unmet part in the remainder.
		/// </summary>
		private void ShrinkChildren(SmartLayoutData layoutData, ref double shrinkSize)
		{
			if (layoutData.ShrinkCapacity > 0.0)
			{
				var sizeChange = 0.0;
				var remainingCapacity = layoutData.ShrinkCapacity;
				foreach (var child in layoutData.ViewData)
				{
					if (child.CanShrink && child.Shrink > 0.0)
					{
						sizeChange = shrinkSize * child.Shrink / remainingCapacity;

						switch (Direction)
						{
							case SmartLayoutDirection.Row:
							case SmartLayoutDirection.RowReverse:
								if (child.LayoutSize.Width + sizeChange < child.MinimumSize.Width)
									sizeChange = child.MinimumSize.Width - child.LayoutSize.Width;

								child.LayoutSize = new Size(child.LayoutSize.Width + sizeChange, child.LayoutSize.Height);
								break;
							default:
							case SmartLayoutDirection.Column:
							case SmartLayoutDirection.ColumnReverse:
								if (child.LayoutSize.Height + sizeChange < child.MinimumSize.Height)
									sizeChange = child.MinimumSize.Height - child.LayoutSize.Height;

								child.LayoutSize = new Size(child.LayoutSize.Width, child.LayoutSize.Height + sizeChange);
								break;
						}
						remainingCapacity -= child.Shrink;
						shrinkSize = shrinkSize - sizeChange;
					}
				}
			}
		}

		/// <summary>
		/// Grows children in two phases and returns the unused space through the ref argument for
		/// justification. First, PercentRemaining children each get their fraction of the space
		/// present at entry, capped by what is still left. Then Proportional children split
		/// whatever remains by weight. For example, 200 left with children at 50% and 70% gives 100
		/// and min(140, 100) = 100.
		/// </summary>
		private void GrowChildren(SmartLayoutData layoutData, ref double availableSize)
		{
			var sizeChange = 0.0;
			var remainingSize = availableSize;

			if (layoutData.GrowPercentage > 0.0)
			{
				var shareRemaining = layoutData.GrowPercentage;
				foreach (var child in layoutData.FilteredViewData(SmartLayoutUnitType.PercentRemaining))
				{
					if (child.CanGrow && child.Grow > 0.0)
					{
						sizeChange = Math.Min(availableSize * child.Grow, remainingSize);
						switch (Direction)
						{
							case SmartLayoutDirection.Row:
							case SmartLayoutDirection.RowReverse:
								child.LayoutSize = new Size(child.LayoutSize.Width + sizeChange, child.LayoutSize.Height);
								break;
							default:
							case SmartLayoutDirection.Column:
							case SmartLayoutDirection.ColumnReverse:
								child.LayoutSize = new Size(child.LayoutSize.Width, child.LayoutSize.Height + sizeChange);
								break;
						}

						shareRemaining -= child.Grow;
						remainingSize -= sizeChange;
						if (Math.Round(shareRemaining, 5) <= 0.0)
							break;
						if (Math.Round(remainingSize, 5) <= 0.0)
							break;
					}
				}
			}

			// The weight split divides by the weight still unassigned. For example, 90 left with
			// weights 1 and 2 gives 90*1/3 = 30, then 60*2/2 = 60.
			if (remainingSize > 0.0 && layoutData.GrowProportion > 0.0)
			{
				var shareRemaining = layoutData.GrowProportion;
				foreach (var child in layoutData.ViewData)
				{
					if (child.Basis.IsProportional && child.CanGrow && child.Grow > 0.0)
					{
						sizeChange = remainingSize * child.Grow / shareRemaining;
						switch (Direction)
						{
							case SmartLayoutDirection.Row:
							case SmartLayoutDirection.RowReverse:
								child.LayoutSize = new Size(child.LayoutSize.Width + sizeChange, child.LayoutSize.Height);
								break;
							default:
							case SmartLayoutDirection.Column:
							case SmartLayoutDirection.ColumnReverse:
								child.LayoutSize = new Size(child.LayoutSize.Width, child.LayoutSize.Height + sizeChange);
								break;
						}

						shareRemaining -= child.Grow;
						remainingSize -= sizeChange;
						if (Math.Round(shareRemaining, 5) <= 0.0)
							break;
						if (Math.Round(remainingSize, 5) <= 0.0)
							break;
					}
				}
			}
			availableSize = remainingSize;
		}

		/// <summary>
		/// Resets spacing to the plain Spacing, then turns the leftover space into leading, between
		/// and trailing amounts. For example, with 120 left and three children, SpaceAround gives
		/// 20 before, Spacing+40 between and 20 after, while SpaceEvenly gives 30 at each of the
		/// four gaps.
		/// </summary>
		private void JustifyChildren(SmartLayoutData layoutData, double availableSize)
		{
			layoutData.SpaceBeforeChildren = 0.0;
			layoutData.SpaceBetweenChildren = Spacing;
			layoutData.SpaceAfterChildren = 0.0;

			if (availableSize > 0.0 && layoutData.VisibleChildCount > 0)
			{
				switch (JustifyContent)
				{
					case SmartLayoutJustify.Start:
						break;
					case SmartLayoutJustify.Center:
						layoutData.SpaceBeforeChildren = availableSize / 2;
						layoutData.SpaceAfterChildren = layoutData.SpaceBeforeChildren;
						break;
					case SmartLayoutJustify.End:
						layoutData.SpaceBeforeChildren = availableSize;
						break;
					case SmartLayoutJustify.SpaceAround:
						layoutData.SpaceBeforeChildren = availableSize / (2 * layoutData.VisibleChildCount);
						layoutData.SpaceBetweenChildren += layoutData.SpaceBeforeChildren * 2;
						layoutData.SpaceAfterChildren = layoutData.SpaceBeforeChildren;
						break;
					case SmartLayoutJustify.SpaceBetween:
						layoutData.SpaceBetweenChildren += availableSize / (layoutData.VisibleChildCount - 1);
						break;
					case SmartLayoutJustify.SpaceEvenly:
						layoutData.SpaceBeforeChildren = availableSize / (layoutData.VisibleChildCount + 1);
						layoutData.SpaceBetweenChildren += layoutData.SpaceBeforeChildren;
						layoutData.SpaceAfterChildren = layoutData.SpaceBeforeChildren;
						break;
				}
			}
		}

		/// <summary>
		/// Fixes each Ratio child to its Ratio width-to-height aspect and makes it rigid, with
		/// minimum equal to preferred and its weight removed from ShrinkCapacity. The layout totals
		/// are then corrected by the change in size. For example, in a row with ratio 16:9 and a
		/// finite height of 90, a filling layout gives the child 160 by 90.
		/// </summary>
		private void AdjustChildren_Ratio(SmartLayoutData layoutData)
		{
			var layoutRatio = 0.0;
			foreach (var child in layoutData.FilteredViewData(SmartLayoutUnitType.Ratio))
			{
				if (child.CanShrink)
				{
					child.CanShrink = false;
					if (child.Shrink > 0.0)
						layoutData.ShrinkCapacity -= child.Shrink;
				}
				var oldPreferredSize = child.PreferredSize;
				var oldMinimumSize = child.MinimumSize;

				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						layoutRatio = child.Basis.Ratio.Width / child.Basis.Ratio.Height;
						var viewSize = new Size(oldPreferredSize.Width, layoutData.PreferredHeight);
						if (viewSize.Height > 0.0)
							viewSize = new Size(viewSize.Width, Math.Max(layoutData.PreferredHeight, viewSize.Height));

						var viewRatio = 0.0;
						if (viewSize.Height > 0.0)
							viewRatio = viewSize.Width / viewSize.Height;

						// This reads the layout's own VerticalOptions, not the child's. Without
						// Fill, a child wider than the ratio keeps its width and derives its
						// height; otherwise it takes the layout's preferred height and derives its
						// width.
						if (VerticalOptions.Alignment == LayoutAlignment.Fill)
						{
							if (double.IsInfinity(layoutData.ConstrainedHeight))
							{
								if (viewRatio > layoutRatio)
								{
									child.PreferredSize = new Size(viewSize.Width, viewSize.Width / layoutRatio);
									if (child.PreferredSize.Height < layoutData.PreferredHeight)
										child.PreferredSize = new Size(layoutData.PreferredHeight * layoutRatio, layoutData.PreferredHeight);
								}
								else
									child.PreferredSize = new Size(Math.Max(viewSize.Height, layoutData.PreferredHeight) * layoutRatio, Math.Max(viewSize.Height, layoutData.PreferredHeight));
							}
							else
								child.PreferredSize = new Size(layoutData.ConstrainedHeight * layoutRatio, layoutData.ConstrainedHeight);
						}
						else
						{
							if (viewRatio > layoutRatio)
								child.PreferredSize = new Size(oldPreferredSize.Width, oldPreferredSize.Width / layoutRatio);
							else
								child.PreferredSize = new Size(layoutData.PreferredHeight * layoutRatio, layoutData.PreferredHeight);
						}
						child.MinimumSize = child.PreferredSize;

						layoutData.PreferredWidth += child.PreferredSize.Width - oldPreferredSize.Width;
						if (child.PreferredSize.Height > layoutData.PreferredHeight)
							layoutData.PreferredHeight = child.PreferredSize.Height;

						layoutData.MinimumWidth += child.MinimumSize.Width - oldMinimumSize.Width;
						if (child.MinimumSize.Height > layoutData.MinimumHeight)
							layoutData.MinimumHeight = child.MinimumSize.Height;
						break;

					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						layoutRatio = child.Basis.Ratio.Width / child.Basis.Ratio.Height;
						viewSize = new Size(layoutData.PreferredWidth, oldPreferredSize.Height);
						if (viewSize.Height > 0.0)
							viewSize = new Size(Math.Max(layoutData.PreferredWidth, viewSize.Width), viewSize.Height);

						viewRatio = 0.0;
						if (viewSize.Height > 0.0)
							viewRatio = viewSize.Width / viewSize.Height;

						// Mirrors the row case on the width: a filling layout with a finite width
						// gives the child that width and derives its height from the ratio.
						if (HorizontalOptions.Alignment == LayoutAlignment.Fill)
						{
							if (double.IsInfinity(layoutData.ConstrainedWidth))
							{
								if (viewRatio < layoutRatio)
								{
									child.PreferredSize = new Size(viewSize.Height * layoutRatio, viewSize.Height);
									if (child.PreferredSize.Width < layoutData.PreferredWidth)
										child.PreferredSize = new Size(layoutData.PreferredWidth, layoutData.PreferredWidth / layoutRatio);
								}
								else
									child.PreferredSize = new Size(Math.Max(viewSize.Width, layoutData.PreferredWidth), Math.Max(viewSize.Width, layoutData.PreferredWidth) / layoutRatio);
							}
							else
								child.PreferredSize = new Size(layoutData.ConstrainedWidth, layoutData.ConstrainedWidth / layoutRatio);
						}
						else
						{
							if (viewRatio > layoutRatio)
								child.PreferredSize = new Size(layoutData.PreferredWidth, layoutData.PreferredWidth / layoutRatio);
							else
								child.PreferredSize = new Size(oldPreferredSize.Height * layoutRatio, oldPreferredSize.Height);
						}
						child.MinimumSize = child.PreferredSize;

						layoutData.PreferredHeight += child.PreferredSize.Height - oldPreferredSize.Height;
						if (child.PreferredSize.Width > layoutData.PreferredWidth)
							layoutData.PreferredWidth = child.PreferredSize.Width;

						layoutData.MinimumHeight += child.MinimumSize.Height - oldMinimumSize.Height;
						if (child.MinimumSize.Width > layoutData.MinimumWidth)
							layoutData.MinimumWidth = child.MinimumSize.Width;
						break;
				}
			}
		}

		/// <summary>
		/// Resolves PercentAvailable children by first finding the main-axis total their
		/// percentages apply to. Under a finite constraint, the total is the constraint itself.
		/// Under an infinite one, the siblings' size is scaled up so they fill the remaining
		/// percentage. For example, siblings totalling 300 with 40% claimed give 300/0.6 = 500, so
		/// the 40% child gets 200.
		/// </summary>
		private void AdjustChildren_PercentAvailable(SmartLayoutData layoutData)
		{
			if (layoutData.PercentAvailable > 0.0)
			{
				var totalSizeAvailable = 0.0;
				var totalSizeAvailableForMinimum = 0.0;
				var remaingPercentage = layoutData.PercentAvailable;
				var remainingCount = layoutData.VisibleChildCount;

				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						if (double.IsInfinity(layoutData.ConstrainedWidth))
						{
							if (remaingPercentage >= 100.0)
							{
								// With 100% or more claimed, the divisor (100 - 100)/100 would be
								// zero, so the constant 0.001 is used in its place, or the total
								// stays zero when the siblings have no size.
								if (layoutData.PreferredWidth == 0.0)
									totalSizeAvailable = 0.0;
								else 
									totalSizeAvailable = layoutData.PreferredWidth / 0.001;
								if (layoutData.MinimumWidth == 0.0)
									totalSizeAvailableForMinimum = 0.0;
								else
									totalSizeAvailableForMinimum = layoutData.MinimumWidth / 0.001;
							}
							else
							{
								totalSizeAvailable = layoutData.PreferredWidth / ((100.0 - remaingPercentage) / 100.0);
								totalSizeAvailableForMinimum = layoutData.MinimumWidth / ((100.0 - remaingPercentage) / 100.0);
							}
						}
						else
						{
							totalSizeAvailable = layoutData.ConstrainedWidth;
							totalSizeAvailableForMinimum = layoutData.ConstrainedWidth;
						}
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						if (double.IsInfinity(layoutData.ConstrainedHeight))
						{
							if (remaingPercentage >= 100.0)
							{
								if (layoutData.PreferredHeight == 0.0)
									totalSizeAvailable = 0.0;
								else
									totalSizeAvailable = layoutData.PreferredHeight / 0.001;
								if (layoutData.MinimumHeight == 0.0)
									totalSizeAvailableForMinimum = 0.0;
								else
									totalSizeAvailableForMinimum = layoutData.MinimumHeight / 0.001;
							}
							else
							{
								totalSizeAvailable = layoutData.PreferredHeight / ((100.0 - remaingPercentage) / 100.0);
								totalSizeAvailableForMinimum = layoutData.MinimumHeight / ((100.0 - remaingPercentage) / 100.0);
							}
						}
						else
						{
							totalSizeAvailable = layoutData.ConstrainedHeight;
							if (remaingPercentage >= 100.0)
								totalSizeAvailableForMinimum = layoutData.ConstrainedHeight;
							else
								totalSizeAvailableForMinimum = Math.Min(layoutData.ConstrainedHeight, layoutData.ConstrainedHeight / ((100 - remaingPercentage) / 100.0));
						}
						break;
				}

				// Walks the PercentAvailable children and drops from the spacing count those that
				// come after the percentages are used up.
				if (remaingPercentage >= 100.0)
				{
					foreach (var sibling in layoutData.FilteredViewData(SmartLayoutUnitType.PercentAvailable))
					{
						if (remaingPercentage <= 0.0)
							remainingCount--;
						else
							remaingPercentage = Math.Max(remaingPercentage - sibling.Basis.Value, 0.0);
					}
				}

				// Spacing for the counted children is removed before percentages are applied, and
				// the total never goes below zero.
				totalSizeAvailable = Math.Max(0.0, totalSizeAvailable - Spacing * Math.Max(remainingCount - 1, 0));
				totalSizeAvailableForMinimum = Math.Max(0.0, totalSizeAvailableForMinimum - Spacing * Math.Max(remainingCount - 1, 0));

				remaingPercentage = layoutData.PercentAvailable;
				// Each child gets the smaller of its own value and the percentage still unclaimed.
				// Once the claim reaches 100, the loop stops and later children keep the zero size
				// set during measurement.
				foreach (var child in layoutData.FilteredViewData(SmartLayoutUnitType.PercentAvailable))
				{
					switch (Direction)
					{
						case SmartLayoutDirection.Row:
						case SmartLayoutDirection.RowReverse:
							child.PreferredSize = new Size(totalSizeAvailable * Math.Min(child.Basis.Value, remaingPercentage) / 100.0, layoutData.PreferredHeight);
							layoutData.PreferredWidth += child.PreferredSize.Width;

							child.MinimumSize = new Size(totalSizeAvailableForMinimum * child.Basis.Value / 100.0, child.MinimumSize.Height);
							layoutData.MinimumWidth += child.MinimumSize.Width;
							break;
						default:
						case SmartLayoutDirection.Column:
						case SmartLayoutDirection.ColumnReverse:
							child.PreferredSize = new Size(layoutData.PreferredWidth, totalSizeAvailable * Math.Min(child.Basis.Value, remaingPercentage) / 100.0);
							layoutData.PreferredHeight += child.PreferredSize.Height;

							child.MinimumSize = new Size(layoutData.PreferredWidth, totalSizeAvailableForMinimum * Math.Min(child.Basis.Value, remaingPercentage) / 100.0);
							layoutData.MinimumHeight += child.MinimumSize.Height;
							break;
					}

					remaingPercentage = Math.Max(remaingPercentage - child.Basis.Value, 0.0);
					if (remaingPercentage <= 0.0)
						break;
				}
			}
		}

		/// <summary>
		/// Re-measures each Auto child at its current main-axis size and the layout's preferred
		/// cross size. The returned cross sizes are clamped so no Auto child exceeds that cross
		/// size.
		/// </summary>
		private void AdjustChildren_Auto(SmartLayoutData layoutData)
		{
			foreach (var child in layoutData.FilteredViewData(SmartLayoutUnitType.Auto))
			{
				switch (Direction)
				{
					case SmartLayoutDirection.Row:
					case SmartLayoutDirection.RowReverse:
						var sizeRequest = child.View.Measure(child.PreferredSize.Width, layoutData.PreferredHeight, MeasureFlags.IncludeMargins);
						child.PreferredSize = new Size(sizeRequest.Request.Width, Math.Min(sizeRequest.Request.Height, layoutData.PreferredHeight));
						child.MinimumSize = new Size(sizeRequest.Minimum.Width, Math.Min(sizeRequest.Minimum.Height, layoutData.PreferredHeight));
						break;
					default:
					case SmartLayoutDirection.Column:
					case SmartLayoutDirection.ColumnReverse:
						sizeRequest = child.View.Measure(layoutData.PreferredWidth, child.PreferredSize.Height, MeasureFlags.IncludeMargins);
						child.PreferredSize = new Size(Math.Min(sizeRequest.Request.Width, layoutData.PreferredWidth), sizeRequest.Request.Height);
						child.MinimumSize = new Size(Math.Min(sizeRequest.Minimum.Width, layoutData.PreferredWidth), sizeRequest.Minimum.Height);
						break;
				}
			}
		}

		private void DebugLayout(SmartLayoutData layoutData)
		{
		}
		private void DebugCheckLayout(string methodName, SmartLayoutData layoutData)
		{
		}

		private void DebugCheckLayoutError(string methodName, string propertyDescription, double layoutValue, double calculatedValue, SmartLayoutData layoutData)
		{
			if (!double.IsInfinity(layoutValue))
			{
				DebugLayout(layoutData);
			}
		}
		#endregion
	}
}
