using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// A <see cref="Xamarin.Forms.Frame"/> whose border has a width.
    /// </summary>
    public class Frame : Xamarin.Forms.Frame
    {
        /// <summary>
        /// Width of the border drawn in BorderColor; 0 for none.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(
            propertyName: nameof(BorderWidth),
            returnType: typeof(double),
            declaringType: typeof(Frame),
            defaultValue: 1d);

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
