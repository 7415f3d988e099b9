/*
 * Defines a circular progress control whose appearance and state live entirely in bindable
 * properties. These cover the ring's colors, widths, padding and outline switch, a
 * Minimum/Maximum/Value range with a start angle, and text settings for a value label and a
 * summary label. Each CLR property is a thin wrapper that reads or writes its BindableProperty
 * through GetValue and SetValue, so values can come from bindings or styles and changes raise
 * property-change notifications. MoveToValue drives Value over time with a Xamarin.Forms
 * Animation, writing each frame through the same Value setter.
 */
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// Derives from View and adds no layout or drawing of its own; it carries only the state
    /// declared below.
    /// </summary>
    public class RadialProgressBar: View
    {
        /// <summary>
        /// The constructor does no work; every property starts at the default given in its
        /// BindableProperty.Create call.
        /// </summary>
        public RadialProgressBar()
        {
        }

        /// <summary>
        /// Each Create call registers the name via nameof, the value type, this class as owner, and
        /// a default. The name must match the wrapper property so that bindings by name resolve to
        /// it.
        /// </summary>
        public static readonly BindableProperty IndicatorColorProperty = BindableProperty.Create(nameof(IndicatorColor), typeof(Color), typeof(RadialProgressBar), defaultValue: Color.FromRgb(30, 221, 255));
        public static readonly BindableProperty IndicatorBackgroundColorProperty = BindableProperty.Create(nameof(IndicatorBackgroundColor), typeof(Color), typeof(RadialProgressBar), defaultValue: Color.FromRgb(221, 221, 221));
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadialProgressBar), defaultValue: Color.FromRgb(136, 136, 136));
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(RadialProgressBar), defaultValue: 1.0);
        /// <summary>
        /// The default is passed positionally here rather than as defaultValue:, which fills the
        /// same parameter.
        /// </summary>
        public static readonly BindableProperty IndicatorWidthProperty = BindableProperty.Create(nameof(IndicatorWidth), typeof(double), typeof(RadialProgressBar), 10.0);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(RadialProgressBar), defaultValue: new Thickness(0));
        public static readonly BindableProperty IsOutlineVisibleProperty = BindableProperty.Create(nameof(IsOutlineVisible), typeof(bool), typeof(RadialProgressBar), defaultValue: false);
        /// <summary>
        /// Minimum, Maximum and Value default to 0, 100 and 0. No validation or coercion callback
        /// is registered, so the setters store any double as given, including a Value outside the
        /// range or a Minimum above Maximum.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(RadialProgressBar), defaultValue: 0.0);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(RadialProgressBar), defaultValue: 100.0);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(RadialProgressBar), 0.0);
        public static readonly BindableProperty StartAngleProperty = BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(RadialProgressBar), 0.0);

        public static readonly BindableProperty ShowLabelProperty = BindableProperty.Create(nameof(ShowLabel), typeof(bool), typeof(RadialProgressBar), defaultValue: true);
        /// <summary>
        /// Defaults to the literal string shown; nothing in this class formats a value with it.
        /// </summary>
        public static readonly BindableProperty ValueLabelFormatStringProperty = BindableProperty.Create(nameof(ValueLabelFormatString), typeof(string), typeof(RadialProgressBar), defaultValue: "{}{0}");
        /// <summary>
        /// Selects a RadialProgressBarDisplayFormat member, starting at ActualValue.
        /// </summary>
        public static readonly BindableProperty ValueLabelDisplayFormatProperty = BindableProperty.Create(nameof(ValueLabelDisplayFormat), typeof(RadialProgressBarDisplayFormat), typeof(RadialProgressBar), defaultValue: RadialProgressBarDisplayFormat.ActualValue);
        public static readonly BindableProperty ValueLabelProportionalHeightProperty = BindableProperty.Create(nameof(ValueLabelProportionalHeight), typeof(double), typeof(RadialProgressBar), defaultValue: 1.0);
        public static readonly BindableProperty ValueLabelTextColorProperty = BindableProperty.Create(nameof(ValueLabelTextColor), typeof(Color), typeof(RadialProgressBar), defaultValue: Color.Black);
        /// <summary>
        /// Defaults to an empty string rather than null, so readers get a non-null string unless
        /// null is set explicitly.
        /// </summary>
        public static readonly BindableProperty ValueLabelFontFamilyProperty = BindableProperty.Create(nameof(ValueLabelFontFamily), typeof(string), typeof(RadialProgressBar), defaultValue: string.Empty);
        public static readonly BindableProperty ValueLabelFontAttributesProperty = BindableProperty.Create(nameof(ValueLabelFontAttributes), typeof(FontAttributes), typeof(RadialProgressBar), defaultValue: FontAttributes.None);

        /// <summary>
        /// The summary label properties mirror the value label ones, except that they hold fixed
        /// text instead of a format string, display mode and proportional height.
        /// </summary>
        public static readonly BindableProperty SummaryLabelTextProperty = BindableProperty.Create(nameof(SummaryLabelText), typeof(string), typeof(RadialProgressBar), defaultValue: string.Empty);
        public static readonly BindableProperty SummaryLabelTextColorProperty = BindableProperty.Create(nameof(SummaryLabelTextColor), typeof(Color), typeof(RadialProgressBar), defaultValue: Color.Black);
        public static readonly BindableProperty SummaryLabelFontFamilyProperty = BindableProperty.Create(nameof(SummaryLabelFontFamily), typeof(string), typeof(RadialProgressBar), defaultValue: string.Empty);
        public static readonly BindableProperty SummaryLabelFontAttributesProperty = BindableProperty.Create(nameof(SummaryLabelFontAttributes), typeof(FontAttributes), typeof(RadialProgressBar), defaultValue: FontAttributes.None);


        /// <summary>
        /// The getter casts the stored object back to the registered Color type. The setter goes
        /// through SetValue, which raises PropertyChanged only when the new value differs from the
        /// current one.
        /// </summary>
        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color IndicatorColor
        {
            get => (Color)GetValue(IndicatorColorProperty);
            set => SetValue(IndicatorColorProperty, value);
        }

        public Color IndicatorBackgroundColor
        {
            get => (Color)GetValue(IndicatorBackgroundColorProperty);
            set => SetValue(IndicatorBackgroundColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public double IndicatorWidth
        {
            get => (double)GetValue(IndicatorWidthProperty);
            set => SetValue(IndicatorWidthProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }



        public bool IsOutlineVisible
        {
            get => (bool)GetValue(IsOutlineVisibleProperty);
            set => SetValue(IsOutlineVisibleProperty, value);
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <summary>
        /// MoveToValue animates this property; setting it directly jumps to the new value with no
        /// animation.
        /// </summary>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public double StartAngle
        {
            get => (double)GetValue(StartAngleProperty);
            set => SetValue(StartAngleProperty, value);
        }


        public bool ShowLabel
        {
            get => (bool)GetValue(ShowLabelProperty);
            set => SetValue(ShowLabelProperty, value);
        }

        public double ValueLabelProportionalHeight
        {
            get => (double)GetValue(ValueLabelProportionalHeightProperty);
            set => SetValue(ValueLabelProportionalHeightProperty, value);
        }

        public string ValueLabelFormatString
        {
            get => (string)GetValue(ValueLabelFormatStringProperty);
            set => SetValue(ValueLabelFormatStringProperty, value);
        }

        public RadialProgressBarDisplayFormat ValueLabelDisplayFormat
        {
            get => (RadialProgressBarDisplayFormat)GetValue(ValueLabelDisplayFormatProperty);
            set => SetValue(ValueLabelDisplayFormatProperty, value);
        }

        public Color ValueLabelTextColor
        {
            get => (Color)GetValue(ValueLabelTextColorProperty);
            set => SetValue(ValueLabelTextColorProperty, value);
        }

        public string ValueLabelFontFamily
        {
            get => (string)GetValue(ValueLabelFontFamilyProperty);
            set => SetValue(ValueLabelFontFamilyProperty, value);
        }

        public FontAttributes ValueLabelFontAttributes
        {
            get => (FontAttributes)GetValue(ValueLabelFontAttributesProperty);
            set => SetValue(ValueLabelFontAttributesProperty, value);
        }


        public string SummaryLabelText
        {
            get => (string)GetValue(SummaryLabelTextProperty);
            set => SetValue(SummaryLabelTextProperty, value);
        }


        public Color SummaryLabelTextColor
        {
            get => (Color)GetValue(SummaryLabelTextColorProperty);
            set => SetValue(SummaryLabelTextColorProperty, value);
        }

        public string SummaryLabelFontFamily
        {
            get => (string)GetValue(SummaryLabelFontFamilyProperty);
            set => SetValue(SummaryLabelFontFamilyProperty, value);
        }

        public FontAttributes SummaryLabelFontAttributes
        {
            get => (FontAttributes)GetValue(SummaryLabelFontAttributesProperty);
            set => SetValue(SummaryLabelFontAttributesProperty, value);
        }


        /// <summary>
        /// Animates Value from its current value to the target over duration milliseconds, using
        /// the given easing. For example, with Value at 20, MoveToValue(80, 400, Easing.Linear)
        /// writes about 50 at 200 ms and ends at 80.
        /// </summary>
        public void MoveToValue(double value, uint duration, Easing easing)
        {
            // Captured before Commit so the animation starts from whatever Value holds at the
            // call. This includes a mid-animation value left by an earlier call.
            var oldValue = Value;

            // A local function used as the per-frame callback. Each eased intermediate value goes
            // through the Value setter, so bindings observe every step.
            void transform(double v)
            {
                Value = v;
            }

            // Committed on this control under the fixed name "MoveToValue". Xamarin.Forms keeps
            // one animation per owner and name, so a new call replaces one that is still running.
            // Because repeat returns false, the animation runs once.
            new Animation(transform, oldValue, value)
                .Commit(this, "MoveToValue", length: duration, easing: easing, finished: (v, c) =>
                {
                    // Runs when the animation completes or is cancelled, and writes the exact
                    // target. This way Value does not stay at the last eased frame's value.
                    Value = value;
                }, repeat: () => false);
        }

    }
}
