/*
 * Adds bindable properties to the Forms entry for border colour, width and radius, a fill colour,
 * padding around the text and a two-way IsValid flag. None of them has a change callback, so
 * nothing here reacts to a new value: whatever draws the entry must read or watch them itself.
 */
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// An <see cref="Xamarin.Forms.Entry"/> with a border (colour, width, corner radius), a fill
    /// colour inside it, padding around the text, and IsValid for showing a validation error.
    /// </summary>
    public class Entry : Xamarin.Forms.Entry
    {
        /// <summary>
        /// Whether the text is valid; two-way, so an entry that judges its own text reports it.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            propertyName: nameof(IsValid),
            returnType: typeof(bool),
            declaringType: typeof(Entry),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Color.Default marks a colour that was never set, as with BackgroundFillColor, so a
        /// reader can tell it from any real colour by comparing with Color.Default.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            propertyName: nameof(BorderColor),
            returnType: typeof(Color),
            declaringType: typeof(Entry),
            defaultValue: Color.Default);

        /// <summary>
        /// Width and radius default to 0d, a double literal; a plain 0 would be an int and fail
        /// BindableProperty.Create's check that the default matches the returnType.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(
            propertyName: nameof(BorderWidth),
            returnType: typeof(double),
            declaringType: typeof(Entry),
            defaultValue: 0d);

        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(
            propertyName: nameof(BorderRadius),
            returnType: typeof(double),
            declaringType: typeof(Entry),
            defaultValue: 0d);

        public static readonly BindableProperty BackgroundFillColorProperty = BindableProperty.Create(
            propertyName: nameof(BackgroundFillColor),
            returnType: typeof(Color),
            declaringType: typeof(Entry),
            defaultValue: Color.Default);

        /// <summary>
        /// default(Thickness) is zero on all four sides, so there is no extra padding until one is
        /// set.
        /// </summary>
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(
            propertyName: nameof(Padding),
            returnType: typeof(Thickness),
            declaringType: typeof(Entry),
            defaultValue: default(Thickness));

        /// <summary>
        /// Each wrapper only reads or writes its BindableProperty, so a value set in XAML, a style
        /// or a binding is the same one read here.
        /// </summary>
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public Color BackgroundFillColor
        {
            get { return (Color)GetValue(BackgroundFillColorProperty); }
            set { SetValue(BackgroundFillColorProperty, value); }
        }

        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
    }
}
