/*
 * Paints its own background with a two-stop LinearGradientBrush built from three bindable
 * properties. Each property's change callback calls UpdateGradient, which replaces Background with
 * a new brush that reflects the current StartColor, EndColor and GradientOrientation. Until one of
 * them changes, no brush is built and Background stays as it was.
 */
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="StackLayout"/> whose background is a linear gradient from StartColor to
    /// EndColor, top to bottom (Vertical) or left to right (Horizontal).
    /// </summary>
    public class GradientStackLayout : StackLayout
    {
        /// <summary>
        /// Colour at gradient offset 0, the top or left edge. Both colours default to Transparent.
        /// </summary>
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(
            propertyName: nameof(StartColor),
            returnType: typeof(Color),
            declaringType: typeof(GradientStackLayout),
            defaultValue: Color.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => ((GradientStackLayout)bindable).UpdateGradient());

        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(
            propertyName: nameof(EndColor),
            returnType: typeof(Color),
            declaringType: typeof(GradientStackLayout),
            defaultValue: Color.Transparent,
            propertyChanged: (bindable, oldValue, newValue) => ((GradientStackLayout)bindable).UpdateGradient());

        /// <summary>
        /// Sets only the gradient's direction. It is separate from the layout's own Orientation,
        /// which arranges the children.
        /// </summary>
        public static readonly BindableProperty GradientOrientationProperty = BindableProperty.Create(
            propertyName: nameof(GradientOrientation),
            returnType: typeof(StackOrientation),
            declaringType: typeof(GradientStackLayout),
            defaultValue: StackOrientation.Vertical,
            propertyChanged: (bindable, oldValue, newValue) => ((GradientStackLayout)bindable).UpdateGradient());

        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }

        public StackOrientation GradientOrientation
        {
            get { return (StackOrientation)GetValue(GradientOrientationProperty); }
            set { SetValue(GradientOrientationProperty, value); }
        }

        /// <summary>
        /// The brush's points are relative to the layout's bounds. So (0,0) to (0,1) runs top to
        /// bottom, and (0,0) to (1,0) runs left to right. For example, Vertical with Red and Blue
        /// gives red at the top fading to blue at the bottom.
        /// </summary>
        private void UpdateGradient()
        {
            Background = new LinearGradientBrush(
                new GradientStopCollection
                {
                    new GradientStop(StartColor, 0),
                    new GradientStop(EndColor, 1)
                },
                new Point(0, 0),
                GradientOrientation == StackOrientation.Vertical ? new Point(0, 1) : new Point(1, 0));
        }
    }
}
