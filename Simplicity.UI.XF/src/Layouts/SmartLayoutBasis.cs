using Xamarin.Forms;

namespace Simplicity.UI.XF.Layouts
{
    /// <summary>
    /// The size a <see cref="SmartLayout"/> child starts from along the layout's direction: a
    /// value and its unit.
    /// </summary>
    public struct SmartLayoutBasis
    {
        /// <summary>
        /// The child's own size.
        /// </summary>
        public static readonly SmartLayoutBasis Auto = new SmartLayoutBasis(0, SmartLayoutUnitType.Auto);

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartLayoutBasis"/> struct.
        /// </summary>
        public SmartLayoutBasis(double value, SmartLayoutUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }

        public SmartLayoutUnitType UnitType { get; }

        public bool IsAbsolute => UnitType == SmartLayoutUnitType.Absolute;

        public bool IsProportional => UnitType == SmartLayoutUnitType.Proportional;

        /// <summary>
        /// For a ratio basis, width to height as Value to 1.
        /// </summary>
        public Size Ratio => new Size(Value, 1);
    }
}
