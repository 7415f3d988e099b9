namespace Simplicity.UI.XF
{
    using Xamarin.Forms;

    /// <summary>
    /// Material <see cref="Frame"/> cutom control.
    /// </summary>
    public class MaterialFrame : Frame
    {
        /// <summary>
        /// The elevation property.
        /// </summary>
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create(
            propertyName: nameof(Elevation),
            returnType: typeof(MaterialElevation),
            declaringType: typeof(MaterialFrame),
            defaultValue: MaterialElevation.Elevation16,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The shadow color property.
        /// </summary>
        public static readonly BindableProperty ShadowColorProperty = BindableProperty.Create(
            propertyName: nameof(ShadowColor),
            returnType: typeof(Color),
            declaringType: typeof(MaterialFrame),
            defaultValue: Color.Default,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the elevation of the <see cref="MaterialFrame"/>.
        /// </summary>
        /// <value>
        /// The elevation.
        /// </value>
        public MaterialElevation Elevation
        {
            get { return (MaterialElevation)this.GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the <see cref="MaterialFrame"/> shadow.
        /// </summary>
        /// <value>
        /// The color of the shadow.
        /// </value>
        public Color ShadowColor
        {
            get { return (Color)this.GetValue(ShadowColorProperty); }
            set { SetValue(ShadowColorProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialFrame"/> class.
        /// </summary>
        public MaterialFrame()
        {
        }
    }
}
