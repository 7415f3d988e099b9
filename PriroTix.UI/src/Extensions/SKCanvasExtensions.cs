using System;
using SkiaSharp;

namespace PriroTix.UI.Extensions
{
    /// <summary>
    /// Draws a bitmap into a destination rectangle with a stretch mode and an alignment on each
    /// axis for the part of the rectangle the bitmap does not fill.
    /// </summary>
    public static class SKCanvasExtensions
    {
        public static void DrawBitmap(this SKCanvas canvas, SKBitmap bitmap, SKRect dest, BitmapStretch stretch,
            BitmapAlignment horizontal = BitmapAlignment.Center, BitmapAlignment vertical = BitmapAlignment.Center, SKPaint paint = null)
        {
            if (stretch == BitmapStretch.Fill)
            {
                canvas.DrawBitmap(bitmap, dest, paint);
                return;
            }

            // None keeps the bitmap's own size; Uniform fits it inside dest, UniformToFill covers dest.
            float scale = 1;
            if (stretch == BitmapStretch.Uniform)
                scale = Math.Min(dest.Width / bitmap.Width, dest.Height / bitmap.Height);
            else if (stretch == BitmapStretch.UniformToFill)
                scale = Math.Max(dest.Width / bitmap.Width, dest.Height / bitmap.Height);

            float width = scale * bitmap.Width;
            float height = scale * bitmap.Height;
            float x = dest.Left + Offset(dest.Width - width, horizontal);
            float y = dest.Top + Offset(dest.Height - height, vertical);
            canvas.DrawBitmap(bitmap, new SKRect(x, y, x + width, y + height), paint);
        }

        private static float Offset(float space, BitmapAlignment alignment)
        {
            switch (alignment)
            {
                case BitmapAlignment.Center: return space / 2;
                case BitmapAlignment.End: return space;
                default: return 0;
            }
        }
    }
}
