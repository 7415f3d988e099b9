using System.Collections.Generic;
using Xamarin.Forms;
using ZXing;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// Draws BarcodeValue as a Code 128 barcode: ZXing.Net encodes it, and each run of bars or
    /// spaces becomes a column as wide as its modules, a black <see cref="BoxView"/> for bars.
    /// ModuleMargin modules of quiet zone are left on each side; ShowLabel writes the value
    /// below. A value the format can't hold is drawn as the format's invalid value.
    /// </summary>
    public class BarcodeImage : Grid
    {
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(
            propertyName: nameof(BarcodeValue),
            returnType: typeof(string),
            declaringType: typeof(BarcodeImage),
            defaultValue: null,
            propertyChanged: (bindable, oldValue, newValue) => ((BarcodeImage)bindable).Draw());

        public static readonly BindableProperty ModuleMarginProperty = BindableProperty.Create(
            propertyName: nameof(ModuleMargin),
            returnType: typeof(int),
            declaringType: typeof(BarcodeImage),
            defaultValue: 10,
            propertyChanged: (bindable, oldValue, newValue) => ((BarcodeImage)bindable).Draw());

        public static readonly BindableProperty ShowLabelProperty = BindableProperty.Create(
            propertyName: nameof(ShowLabel),
            returnType: typeof(bool),
            declaringType: typeof(BarcodeImage),
            defaultValue: true,
            propertyChanged: (bindable, oldValue, newValue) => ((BarcodeImage)bindable).Draw());

        private const BarcodeFormat FORMAT = BarcodeFormat.CODE_128;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarcodeImage"/> class.
        /// </summary>
        public BarcodeImage()
        {
            ColumnSpacing = 0;
            RowSpacing = 4;
            BackgroundColor = Color.White;
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        /// <summary>
        /// Width of the quiet zone on each side, in modules (the width of the thinnest bar).
        /// </summary>
        public int ModuleMargin
        {
            get { return (int)GetValue(ModuleMarginProperty); }
            set { SetValue(ModuleMarginProperty, value); }
        }

        public bool ShowLabel
        {
            get { return (bool)GetValue(ShowLabelProperty); }
            set { SetValue(ShowLabelProperty, value); }
        }

        private void Draw()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            if (string.IsNullOrEmpty(BarcodeValue))
                return;

            var value = MultiFormatBarcodeValidator.IsBarcodeValid(FORMAT, BarcodeValue)
                ? BarcodeValue
                : MultiFormatBarcodeValidator.GetDefaultInvalidBarcodeValue(FORMAT);

            var hints = new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, ModuleMargin } };
            var matrix = new MultiFormatWriter().encode(value, FORMAT, 0, 1, hints);

            RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // One column per run of equal modules in the (single) row.
            for (var start = 0; start < matrix.Width;)
            {
                var isBar = matrix[start, 0];
                var end = start;
                while (end < matrix.Width && matrix[end, 0] == isBar)
                    end++;

                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(end - start, GridUnitType.Star) });
                if (isBar)
                    Children.Add(new BoxView { Color = Color.Black }, ColumnDefinitions.Count - 1, 0);

                start = end;
            }

            if (ShowLabel)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var label = new Xamarin.Forms.Label { Text = BarcodeValue, HorizontalTextAlignment = TextAlignment.Center };
                Children.Add(label, 0, ColumnDefinitions.Count, 1, 2);
            }
        }
    }
}
