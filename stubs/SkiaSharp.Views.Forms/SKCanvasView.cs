// Stands in for SkiaSharp.Views.Forms' SKCanvasView and SKPaintSurfaceEventArgs (2.88). The platform
// renderer's part is done here: when the view is laid out or invalidated, a real SKSurface of the
// view's size in pixels (size in units times the screen density) is drawn on the UI thread through
// PaintSurface.
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// A view the app draws on with SkiaSharp.
    /// </summary>
    public class SKCanvasView : View
    {
        bool m_DrawPending;

        /// <summary>Raised to draw the view's surface.</summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Asks for the surface to be drawn again.
        /// </summary>
        public void InvalidateSurface()
        {
            if (m_DrawPending)
                return;

            m_DrawPending = true;
            Device.BeginInvokeOnMainThread(Draw);
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        void Draw()
        {
            m_DrawPending = false;

            var density = DeviceDisplay.MainDisplayInfo.Density;
            var info = new SKImageInfo((int)Math.Round(Width * density), (int)Math.Round(Height * density));
            if (!IsVisible || info.Width <= 0 || info.Height <= 0)
                return;

            using (var surface = SKSurface.Create(info))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }
    }

    /// <summary>
    /// The surface to draw on and its size.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; private set; }

        public SKImageInfo Info { get; private set; }
    }
}
