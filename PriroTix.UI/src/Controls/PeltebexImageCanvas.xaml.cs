using FFImageLoading;
using FFImageLoading.Cache;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Extensions;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PriroTix.UI.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeltebexImageCanvas : ContentView, IDisposable
    {
        /// <summary>
        /// These limits are compared against Width and Height in device-independent units in
        /// OnPropertyChanged. In OnCanvasViewPaintSurface they are compared against the surface
        /// size in pixels.
        /// </summary>
        const int MAX_CANVAS_WIDTH = 2000;
        const int MAX_CANVAS_HEIGHT = 2000;
        static readonly bool m_DebugImageCanvas = false;

        SKBitmap m_PlaceholderImage;
        SKBitmap m_Image;

        /// <summary>
        /// A new source is created for each http load. The field is null after disposal, and after
        /// a URL change until the next http load.
        /// </summary>
        CancellationTokenSource m_DownloadCancellationTokenSource = new CancellationTokenSource();
        
        /// <summary>
        /// This starts with an empty rect, so the first paint computes the layout.
        /// </summary>
        ImageLyaoutData m_ImageLayoutData = new ImageLyaoutData();

        bool m_DisposedValue = false; // To detect redundant calls
        double m_AnimationPosition = 0.0;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeltebexImageCanvas"/> class.
        /// </summary>
        public PeltebexImageCanvas()
        {
            // This creates the Canvas field, which every visibility and invalidation call depends
            // on.
            InitializeComponent();
        }

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        //  If disposing equals true, the method has been called directly
        //  or indirectly by a user's code. Managed and unmanaged resources
        //  can be disposed.
        //  If disposing equals false, the method has been called by the
        //  runtime from inside the finalizer and you should not reference
        //  other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first.
            if (!m_DisposedValue)
            {
                if (disposing)
                {
                    m_DownloadCancellationTokenSource?.TryDispose();
                    m_DownloadCancellationTokenSource = null;

                    if (m_PlaceholderImage != null)
                    {
                        m_PlaceholderImage.TryDispose();
                        m_PlaceholderImage = null;
                    }

                    if (m_Image != null)
                    {
                        m_Image.TryDispose();
                        m_Image = null;
                    }
                }
                else
                {
                    // On this path the bitmaps and token source are not disposed; only the
                    // references are dropped.
                    m_DownloadCancellationTokenSource = null;
                    m_PlaceholderImage = null;
                    m_Image = null;
                }

                m_DisposedValue = true;
            }
        }
        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Cleanup is complete, so the runtime is told not to finalize this object.
            GC.SuppressFinalize(this);
        }

        #region Dependancy Properties

        /// <summary>
        /// Defines the <see cref="PlaceholderImageResourceName"/> bindable property.
        /// </summary>
        public static readonly BindableProperty PlaceholderImageResourceNameProperty = BindableProperty.Create("PlaceholderImageResourceName",
                                                                     typeof(string),
                                                                     typeof(PeltebexImageCanvas),
                                                                     string.Empty,
                                                                     BindingMode.OneWay,
                                                                     propertyChanged: PlaceholderImageResourceNameChanged);
        /// <summary>
        /// The ResourceId of the placeholder image.
        /// </summary>
        public string PlaceholderImageResourceName
        {
            get { return (string)GetValue(PlaceholderImageResourceNameProperty); }
            set { SetValue(PlaceholderImageResourceNameProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="ImageUrl"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ImageUrlProperty = BindableProperty.Create("ImageUrl",
                                                                       typeof(string),
                                                                       typeof(PeltebexImageCanvas),
                                                                       string.Empty,
                                                                       BindingMode.OneWay,
                                                                       propertyChanged: ImageUrlChanged);
        /// <summary>
        /// The URL of the image.
        /// </summary>
        public string ImageUrl
        {
            get { return (string)GetValue(ImageUrlProperty); }
            set { SetValue(ImageUrlProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="DropShadowColor"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DropShadowColorProperty = BindableProperty.Create("DropShadowColor",
                                                                            typeof(Color),
                                                                            typeof(PeltebexImageCanvas),
                                                                            Color.Transparent,
                                                                            BindingMode.OneWay,
                                                                            propertyChanged: DropShadowColorChanged);
        /// <summary>
        /// The color of the image drop shadow.
        /// </summary>
        public Color DropShadowColor
        {
            get { return (Color)GetValue(DropShadowColorProperty); }
            set { SetValue(DropShadowColorProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="AnimationDuration"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create("AnimationDuration",
                                                                            typeof(double),
                                                                            typeof(PeltebexImageCanvas),
                                                                            500.0,
                                                                            BindingMode.OneWay);
        /// <summary>
        /// The duration of the fade in animation.
        /// </summary>
        public double AnimationDuration
        {
            get { return (double)GetValue(AnimationDurationProperty); }
            set { SetValue(AnimationDurationProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="AnimationEasing"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AnimationEasingProperty = BindableProperty.Create("AnimationEasing",
                                                                            typeof(AnimationEasingType),
                                                                            typeof(PeltebexImageCanvas),
                                                                            AnimationEasingType.EaseInOut,
                                                                            BindingMode.OneWay);
        /// <summary>
        /// The easing type of the fade in animation.
        /// </summary>
        public AnimationEasingType AnimationEasing
        {
            get { return (AnimationEasingType)GetValue(AnimationEasingProperty); }
            set { SetValue(AnimationEasingProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="ProductBuildType"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ProductBuildTypeProperty = BindableProperty.Create("ProductBuildType",
                                                                            typeof(BuildType),
                                                                            typeof(PeltebexImageCanvas),
                                                                            BuildType.NONE,
                                                                            BindingMode.OneWay,
                                                                            propertyChanged: ProductBuildTypeChanged);
        /// <summary>
        /// The product type category this image is a part of.
        /// </summary>
        public BuildType ProductBuildType
        {
            get { return (BuildType)GetValue(ProductBuildTypeProperty); }
            set { SetValue(ProductBuildTypeProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="CategoryType"/> bindable property.
        /// </summary>
        public static readonly BindableProperty CategoryTypeProperty = BindableProperty.Create("CategoryType",
                                                                            typeof(CategoryTypes),
                                                                            typeof(PeltebexImageCanvas),
                                                                            CategoryTypes.NONE,
                                                                            BindingMode.OneWay,
                                                                            propertyChanged: CategoryTypeChanged);
        /// <summary>
        /// The category this image is a part of.
        /// </summary>
        public CategoryTypes CategoryType
        {
            get { return (CategoryTypes)GetValue(CategoryTypeProperty); }
            set { SetValue(CategoryTypeProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="ImageLayout"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ImageLayoutProperty = BindableProperty.Create("ImageLayout",
                                                                            typeof(ImageLayoutType),
                                                                            typeof(PeltebexImageCanvas),
                                                                            ImageLayoutType.Default,
                                                                            BindingMode.OneWay,
                                                                            propertyChanged: ImageLayoutChanged);
        /// <summary>
        /// How the image will be scaled on the canvas.
        /// </summary>
        public ImageLayoutType ImageLayout
        {
            get { return (ImageLayoutType)GetValue(ImageLayoutProperty); }
            set { SetValue(ImageLayoutProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="BackgroundGradientOpacity"/> bindable property.
        /// </summary>
        public static readonly BindableProperty BackgroundGradientOpacityProperty = BindableProperty.Create("BackgroundGradientOpacity",
                                                                                    typeof(double),
                                                                                    typeof(PeltebexImageCanvas),
                                                                                    0.40,
                                                                                    BindingMode.OneWay,
                                                                                    propertyChanged: BackgroundGradientOpacityChanged);
        /// <summary>
        /// The opacity of any gradients added to the canvas.
        /// </summary>
        public double BackgroundGradientOpacity
        {
            get { return (double)GetValue(BackgroundGradientOpacityProperty); }
            set { SetValue(BackgroundGradientOpacityProperty, value); }
        }

        /// <summary>
        /// Defines the <see cref="DebugDelay"/> bindable property.
        /// </summary>
        public static readonly BindableProperty DebugDelayProperty = BindableProperty.Create("DebugDelay",
                                                                            typeof(int),
                                                                            typeof(PeltebexImageCanvas),
                                                                            0,
                                                                            BindingMode.OneWay);
        /// <summary>
        /// A delay value for debugging.
        /// </summary>
        public int DebugDelay
        {
            get { return (int)GetValue(DebugDelayProperty); }
            set { SetValue(DebugDelayProperty, value); }
        }

        #endregion Dependancy Properties

        /// <summary>
        /// Called when any property is changed.
        /// </summary>
        /// <param name="propertyName">The name of the property which changed.</param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Base runs first so bindings and PropertyChanged subscribers see the change before
            // the canvas reacts to it.
            base.OnPropertyChanged(propertyName);

            switch (propertyName)
            {
                // BackgroundColor is painted onto the canvas itself, not only behind it, so a
                // change needs a redraw.
                case "BackgroundColor":
                    InvalidateCanvas();
                    break;

                case "IsVisible":
                case "Width":
                case "Height":
                    // The canvas is shown only for sizes strictly between 0 and the maximums. A
                    // Width or Height of exactly 0 matches neither branch, so visibility is left
                    // as it was.
                    if (IsVisible && !Canvas.IsVisible && Width > 0 && Width < MAX_CANVAS_WIDTH && Height > 0 && Height < MAX_CANVAS_HEIGHT)
                    {
                        //Only show the canvas once valid dimensions are available.
                        Canvas.IsVisible = true;
                    }
                    else if (Canvas.IsVisible && (!IsVisible || Width < 0 || Width >= MAX_CANVAS_WIDTH || Height < 0 || Height >= MAX_CANVAS_HEIGHT))
                    {
                        //Hide the canvas for any other values.
                        Canvas.IsVisible = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Loads and decoders an SKBitmap from the provided image resource path.
        /// </summary>
        /// <param name="imagePath">The path to the image resource.</param>
        /// <returns></returns>
        async Task<SKBitmap> GetResourceFromAssembly(string imagePath)
        {
            // Both locals are assigned inside the Task.Run lambdas and read only after those
            // awaits complete.
            SKBitmap image = null;
            Stream s = null;

            //Resource IDs should contain the Assembly name if they are in a different assembly to the one they are being called from.
            await Task.Run(() =>
            {
                string resourceID;
                string assemblyName;

                //Split into the resource ID and the optional assembly name.
                if (imagePath.Contains(","))
                {
                    resourceID = imagePath.Substring(0, imagePath.IndexOf(","));
                    assemblyName = imagePath.Substring(imagePath.IndexOf(",") + 1);
                }
                else
                {
                    assemblyName = string.Empty;
                    resourceID = imagePath;
                }

                if (string.IsNullOrEmpty(assemblyName))
                {
                    // GetExecutingAssembly is the assembly containing this control, so resources
                    // in any other assembly need the ",AssemblyName" suffix.
                    s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceID);
                }
                else
                {
                    // Assembly.Load throws when the assembly cannot be found. The exception
                    // surfaces at the caller's await, and both callers catch it.
                    Assembly a = Assembly.Load(assemblyName);
                    s = a.GetManifestResourceStream(resourceID);
                }
            });

            // GetManifestResourceStream returns null for an unknown resource ID. In that case this
            // method returns null without throwing.
            if (s != null)
            {
                // Decoding runs on the thread pool so the calling thread is not held while the
                // bitmap is decoded.
                await Task.Run(() =>
                {
                    // SKBitmap.Decode returns null for data it cannot decode, so callers must
                    // expect a null bitmap here as well.
                    image = SKBitmap.Decode(s);
                });
                s.Dispose();
                s = null;
            }

            return image;
        }

        /// <summary>
        /// Invalidate the surface of the SKCanvasView to get it to redraw.
        /// </summary>
        void InvalidateCanvas()
        {
            // Invalidation requests are dropped while the canvas is hidden. Changes made in that
            // time are drawn only on a later paint.
            if (Canvas.IsVisible)
            {
                Canvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// When the placeholder image resource id changes, attempt to load the resource image and configure the image placement
        /// </summary>
        /// <param name="oldValue">The previous string which refers to the Resource ID of the larger image</param>
        /// <param name="newValue">The string which refers to the Resource ID of the new larger image</param>
        private async void OnPlaceholderImageResourceNameChanged(string oldValue, string newValue)
        {
            if (oldValue != newValue)
            {
                //Cleanup
                if (m_PlaceholderImage != null)
                {
                    // The old placeholder is released before the new one loads. While loading, and
                    // after a failed load, no placeholder is drawn.
                    m_PlaceholderImage.Dispose();
                    m_PlaceholderImage = null;
                }

                // A null or empty name leaves the placeholder cleared and only redraws.
                if (!string.IsNullOrEmpty(newValue))
                {
                    if (m_PlaceholderImage != null)
                    {
                        m_PlaceholderImage.Dispose();
                        m_PlaceholderImage = null;
                    }

                    try
                    {
                        m_PlaceholderImage = await GetResourceFromAssembly(newValue);
                    }
                    catch (Exception)
                    {
                        //Ignore load failures; the canvas is redrawn without the placeholder.
                    }
                }

                InvalidateCanvas();
            }
        }

        /// <summary>
        /// When the placeholder image resource id is changed, remove the previous image and attempt to load the new image.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void PlaceholderImageResourceNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnPlaceholderImageResourceNameChanged((string)oldValue, (string)newValue);
        }

        /// <summary>
        /// When the image url is changed, cleanup and load the new image
        /// </summary>
        /// <param name="oldValue">The previous image URL</param>
        /// <param name="newValue">The new, replacement, image URL</param>
        private async void OnImageUrlChanged(string oldValue, string newValue)
        {
            if (oldValue != newValue)
            {
                //Cleanup
                if (m_DownloadCancellationTokenSource != null)
                {
                    // Cancelling signals the previous URL's pending download to stop, so it cannot
                    // finish after the new URL starts loading.
                    if (m_DownloadCancellationTokenSource.Token.CanBeCanceled)
                    {
                        m_DownloadCancellationTokenSource.Cancel();
                    }

                    m_DownloadCancellationTokenSource?.TryDispose(); //This should call m_DownloadCancellationTokenSource.Dispose()
                    // A cancelled source stays cancelled, so it is dropped here. A fresh one is
                    // created only when the next http load starts; until then the field is null.
                    m_DownloadCancellationTokenSource = null;
                }

                if (m_Image != null)
                {
                    // The old bitmap is released before the new load starts. The placeholder
                    // therefore shows while loading, and also if the load fails.
                    m_Image.Dispose();
                    m_Image = null;
                }

                if (!string.IsNullOrEmpty(newValue))
                {
                    // Redraw now so the cleared image disappears at once instead of staying on
                    // screen until the load finishes.
                    InvalidateCanvas();

                    try
                    {
                        DateTime startTime = DateTime.Now;
                        SKBitmap image = null;
                        Stream s = null;

                        // The case-insensitive "http" prefix also matches "https". Any other value
                        // is treated as an embedded resource path in GetResourceFromAssembly's
                        // format.
                        if (newValue.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
                        {
                            //Does this exist in the image cache?
                            m_DownloadCancellationTokenSource = new CancellationTokenSource();

                            try
                            {
                                // FFImageLoading's download cache returns the cached data when
                                // present and downloads and caches it otherwise. The token lets a
                                // later URL change cancel this request.
                                CacheStream cacheStream = await ImageService.Instance.Config.DownloadCache.DownloadAndCacheIfNeededAsync(newValue, ImageService.Instance.LoadUrl(newValue),
                                    ImageService.Instance.Config, m_DownloadCancellationTokenSource.Token);

                                // A null cache stream or image stream leaves image null, and the
                                // canvas shows only the placeholder.
                                if (cacheStream != null)
                                {
                                    s = cacheStream.ImageStream;
                                    if (s != null)
                                    {
                                        await Task.Run(() =>
                                        {
                                            image = SKBitmap.Decode(s);
                                        });

                                        s.Dispose();
                                        s = null;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                //Ignore download failures; no image is shown.
                            }
                        }
                        else
                        {
                            image = await GetResourceFromAssembly(newValue);
                        }

                        DateTime endTime = DateTime.Now;

                        // The load above awaits, so ImageUrl may have changed again by now. The
                        // result is kept only if it still belongs to the current ImageUrl;
                        // otherwise it is disposed here, so a late load never replaces a newer
                        // image.
                        if (newValue == ImageUrl)
                        {
                            m_Image = image;

                            if (m_Image != null)
                            {
                                // Position 1.0 makes the paint skip the cross-fade branch. The
                                // image is drawn with its full shadow, and the placeholder is not
                                // drawn.
                                m_AnimationPosition = 1.0;
                            }
                        }
                        else
                        {
                            //The Image Url has changed whilst async html request was still processing
                            //Delete the image (we don't want it)
                            if (image != null)
                            {
                                image.Dispose();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        //Ignore load failures; the canvas is redrawn without the image.
                    }
                    finally
                    {
                        // This runs after success and after any failure, so the canvas always
                        // reflects the final state of m_Image.
                        InvalidateCanvas();
                    }
                }
                else
                {
                    // With no URL the image stays cleared, and only the placeholder, if any, is
                    // drawn.
                    InvalidateCanvas();
                }
            }
        }

        /// <summary>
        /// When the ImageUrl is changed, attempt to remove previous image and retrieve the new image
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void ImageUrlChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnImageUrlChanged((string)oldValue, (string)newValue);
        }

        /// <summary>
        /// When the DropShadowColor is changed, configure the drop shadow accordingly 
        /// </summary>
        /// <param name="oldValue">The previous colour</param>
        /// <param name="newValue">The new colour</param>
        private void OnDropShadowColorChanged(Color oldValue, Color newValue)
        {
            if (oldValue != newValue)
            {
                // The colour is read at paint time, so a redraw is enough and the layout stays as
                // it is.
                InvalidateCanvas();
            }
        }

        /// <summary>
        /// When the DropShadowColor is changed, change the shadow colour
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void DropShadowColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnDropShadowColorChanged((Color)oldValue, (Color)newValue);
        }

        /// <summary>
        /// When the ProductBuildType is changed, reset the canvas
        /// </summary>
        /// <param name="oldValue">The previous BuildType</param>
        /// <param name="newValue"> The new BuildType</param>
        private void OnProductBuildTypeChanged(BuildType oldValue, BuildType newValue)
        {
            // The build type can change the category used for placement, so the layout is rebuilt
            // on the next paint.
            m_ImageLayoutData.ImageRect = SKRect.Empty;
            InvalidateCanvas();
        }

        /// <summary>
        /// When the ProductBuildType is changed, retrieve the current ProductBuildType and update the canvas
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void ProductBuildTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnProductBuildTypeChanged((BuildType)oldValue, (BuildType)newValue);
        }

        /// <summary>
        /// When the CategoryType is changed, reset the canvas
        /// </summary>
        /// <param name="oldValue">The previous CategoryTypes</param>
        /// <param name="newValue">The current CategoryTypes</param>
        private void OnCategoryTypeChanged(CategoryTypes oldValue, CategoryTypes newValue)
        {
            // The category picks the placement branch, so the layout is rebuilt on the next paint.
            m_ImageLayoutData.ImageRect = SKRect.Empty;
            InvalidateCanvas();
        }

        /// <summary>
        /// When the CategoryType is changed, retrive the current CategoryType and update the canvas 
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void CategoryTypeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnCategoryTypeChanged((CategoryTypes)oldValue, (CategoryTypes)newValue);
        }

        /// <summary>
        /// When the Image Layout Type is changed, reset the canvas
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        private void OnImageLayoutChanged(ImageLayoutType oldValue, ImageLayoutType newValue)
        {
            // The layout type picks a different layout method, so the rectangle is rebuilt on the
            // next paint.
            m_ImageLayoutData.ImageRect = SKRect.Empty;
            InvalidateCanvas();
        }

        /// <summary>
        /// When the ImageLayout is changed, retrieve the current layout type and update the canvas
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void ImageLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnImageLayoutChanged((ImageLayoutType)oldValue, (ImageLayoutType)newValue);
        }

        /// <summary>
        /// When the Background Gradient Opacity is changed, reset the canvas
        /// </summary>
        /// <param name="oldValue">The previous opacity</param>
        /// <param name="newValue">The new opacity</param>
        private void OnBackgroundGradientOpacityChanged(double oldValue, double newValue)
        {
            // The opacity is read at paint time, so a redraw is enough and the layout stays as it
            // is.
            InvalidateCanvas();
        }

        /// <summary>
        /// When the Background Gradient Opacity is changed, retrieve the current BackgroundGradientOpacityProperty and update the canvas
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void BackgroundGradientOpacityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as PeltebexImageCanvas)?.OnBackgroundGradientOpacityChanged((double)oldValue, (double)newValue);
        }

        /// <summary>
        /// Called when the layout is changed.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            // The stored rectangle is in pixels of the old size. Clearing it makes the next paint
            // rebuild it for the new size.
            m_ImageLayoutData.ImageRect = SKRect.Empty;
            base.LayoutChildren(x, y, width, height);
        }

        /// <summary>
        /// Draw the content of the CanvasView.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // A surface larger than 2000 pixels in either direction gets no drawing at all on this
            // pass.
            if (info.Rect.Width <= MAX_CANVAS_WIDTH && info.Rect.Height <= MAX_CANVAS_HEIGHT)
            {
                canvas.Clear();

                using (SKPaint backgroundPaint = new SKPaint())
                using (SKPaint clearPaint = new SKPaint())
                using (SKPaint imagePaint = new SKPaint())
                using (SKPaint placeholderImagePaint = new SKPaint())
                {
                    // Xamarin.Forms Color channels are doubles from 0 to 1. Multiplying by 255 and
                    // casting truncates, so 0.5 becomes 127.
                    SKColor dropShadowColor = new SKColor((byte)(DropShadowColor.R * 255d), (byte)(DropShadowColor.G * 255d), (byte)(DropShadowColor.B * 255d), (byte)(DropShadowColor.A * 255d));

                    // SKBlendMode.Src replaces the cleared pixels with the background colour,
                    // alpha included, instead of blending over them. A half-transparent
                    // BackgroundColor therefore stays half-transparent on the surface.
                    canvas.DrawColor(new SKColor((byte)(BackgroundColor.R * 255d), (byte)(BackgroundColor.G * 255d), (byte)(BackgroundColor.B * 255d), (byte)(BackgroundColor.A * 255d)), SKBlendMode.Src);

                    //Draw the background gradient first
                    if(ImageLayout == ImageLayoutType.CategoryBanner_Hero)
                    {
                        // Overlay mixes the white gradient with the background colour beneath it,
                        // brightening that colour instead of painting plain white over it.
                        backgroundPaint.BlendMode = SKBlendMode.Overlay;
                        // The gradient is centred three quarters of the way across and at mid
                        // height plus VerticalGradientOffset, with a radius of half the width.
                        // Width / 4 is integer division. For an 801 x 400 surface with offset 0,
                        // the centre is (801 - 200, 200) = (601, 200) and the radius is 400.
                        backgroundPaint.Shader = SKShader.CreateRadialGradient(new SKPoint(info.Rect.Right - info.Rect.Width / 4, info.Rect.MidY + m_ImageLayoutData.VerticalGradientOffset),
                                                                         info.Rect.Width / 2, new SKColor[] { SKColors.White.WithAlpha((byte)(BackgroundGradientOpacity * 255d)), SKColors.White.WithAlpha((byte)(0)) }, null, SKShaderTileMode.Clamp);

                        canvas.DrawRect(info.Rect, backgroundPaint);
                    }

                    imagePaint.Color = new SKColor((byte)(BackgroundColor.R * 255d),
                                                            (byte)(BackgroundColor.G * 255d),
                                                            (byte)(BackgroundColor.B * 255d),
                                                            (byte)(BackgroundColor.A * 255d));

                    // Multiply darkens the placeholder into what lies beneath it, so the
                    // placeholder's white areas show the background unchanged.
                    placeholderImagePaint.BlendMode = SKBlendMode.Multiply;

                    // Density is pixels per device-independent unit. The shadow is defined in
                    // units and scaled to pixels; at density 2 the offset is (-20, 40) pixels and
                    // both blur sigmas are 48.
                    double deviceDensity = DeviceDisplay.MainDisplayInfo.Density;

                    float dropShadowDeltaX = (float)(-10.0 * deviceDensity);
                    float dropShadowDeltaY = (float)(20.0 * deviceDensity);
                    float dropShadowSigmaX = (float)(24.0 * deviceDensity);
                    float dropShadowSigmaY = (float)(24.0 * deviceDensity);

                    if(m_ImageLayoutData.ImageRect.IsEmpty)
                    {
                        // ImageRect is reset to SKRect.Empty whenever the size, layout, category
                        // or build type changes. The layout is rebuilt here rather than in those
                        // handlers because it needs the surface size in pixels, which is only
                        // known during paint.
                        m_ImageLayoutData = GetImageLayout(info, deviceDensity);
                    }
                    
                    if (m_Image != null)
                    {
                        bool isAnimating;

                        // m_AnimationPosition runs from 0, where only the placeholder is visible,
                        // to 1, where only the image is visible. Values below 1 take the
                        // cross-fade path.
                        if (m_AnimationPosition < 1.0)
                        {
                            isAnimating = true;

                            //The Placeholder Image Paint colour represents the opacity of the placeholder.  Start as full opacity.
                            placeholderImagePaint.Color = SKColors.Transparent.WithAlpha((byte)((1.0 - m_AnimationPosition) * 255));

                            // The shadow's alpha follows the fade. A shadow colour with alpha 200
                            // at position 0.5 is drawn with alpha 100.
                            imagePaint.ImageFilter = SKImageFilter.CreateDropShadowOnly(dropShadowDeltaX, dropShadowDeltaY, dropShadowSigmaX, dropShadowSigmaY,
                                                                                    dropShadowColor.WithAlpha((byte)(dropShadowColor.Alpha * m_AnimationPosition)));

                            clearPaint.Color = SKColors.Transparent.WithAlpha((byte)(m_AnimationPosition * 255));
                        }
                        else
                        {
                            isAnimating = false;

                            placeholderImagePaint.Color = SKColors.Transparent;

                            imagePaint.ImageFilter = SKImageFilter.CreateDropShadowOnly(dropShadowDeltaX, dropShadowDeltaY, dropShadowSigmaX, dropShadowSigmaY,
                                                                                    dropShadowColor);
                        }

                        // The placeholder is drawn under the real image only during the fade. Once
                        // the fade is complete, it is not drawn even if it is loaded.
                        if (m_PlaceholderImage != null && isAnimating)
                        {
                            canvas.DrawBitmap(m_PlaceholderImage, m_ImageLayoutData.ImageRect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center, placeholderImagePaint);
                        }

                        //Draw the drop shadow of the actual image, then the image itself.
                        canvas.DrawBitmap(m_Image, m_ImageLayoutData.ImageRect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center, imagePaint);

                        // clearPaint's alpha sets the bitmap's opacity. During the fade it is
                        // m_AnimationPosition * 255; otherwise the paint keeps its default colour.
                        canvas.DrawBitmap(m_Image, m_ImageLayoutData.ImageRect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center, clearPaint);
                    }
                    else if (m_PlaceholderImage != null)
                    {
                        // Without an image, the placeholder is drawn with Multiply blend and the
                        // paint's default colour.
                        canvas.DrawBitmap(m_PlaceholderImage, m_ImageLayoutData.ImageRect, BitmapStretch.Uniform, BitmapAlignment.Center, BitmapAlignment.Center, placeholderImagePaint);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the build type to the category used for image placement. Build types that are not
        /// listed give NONE, and this never yields MEAT_TREAT or BREAKFAST.
        /// </summary>
        CategoryTypes GetCategoryFromProductBuildType()
        {
            CategoryTypes category = CategoryTypes.NONE;

            switch (ProductBuildType)
            {
                case BuildType.MEAL_BUILD:
                case BuildType.MEAL:
                case BuildType.MEAL_BUILD_EMAIL:
                case BuildType.MEAL_SUGGESTION_IMAGE:
                    category = CategoryTypes.SANDWICH;
                    break;
                case BuildType.CATEGORY_SUGGESTION:
                    category = CategoryTypes.HOT_FOOD;
                    break;
                case BuildType.DRINK:
                    category = CategoryTypes.DRINK;
                    break;
                case BuildType.COOKIE:
                case BuildType.COOKIE_BUILD:
                case BuildType.COOKIE_IMAGE:
                    category = CategoryTypes.DESERT;
                    break;
                case BuildType.WRAP:
                case BuildType.WRAP_BUILD:
                case BuildType.WRAP_BUILD_EMAIL:
                    category = CategoryTypes.WRAP;
                    break;
                case BuildType.SALAD:
                    category = CategoryTypes.SALAD;
                    break;
                case BuildType.SIDE:
                    category = CategoryTypes.SIDE;
                    break;
            }

            return category;
        }

        /// <summary>
        /// Get the category type using either the category type property or the product build type property
        /// </summary>
        /// <returns>The category from category and product build type.</returns>
        CategoryTypes GetCategoryFromCategoryAndProductBuildType()
        {
            CategoryTypes category = CategoryTypes.NONE;

            // An explicit CategoryType takes precedence. The build type is used only when
            // CategoryType is NONE.
            if (CategoryType != CategoryTypes.NONE)
            {
                category = CategoryType;
            }
            else if (ProductBuildType != BuildType.NONE)
            {
                category = GetCategoryFromProductBuildType();
            }

            return category;
        }

        /// <summary>
        /// Gets the image layout.
        /// </summary>
        /// <returns>The image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;

            // Unlisted layout types, including Default, use the 1x1 category tile layout.
            switch (ImageLayout)
            {
                case ImageLayoutType.FavoriteTile:
                    imageLayoutData = GetFavorite_Tile_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.FavoriteCard:
                    imageLayoutData = GetFavorite_Card_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.MealSuggestionCard:
                    imageLayoutData = GetMealSuggestion_Card_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.ListTile:
                    imageLayoutData = GetListTile_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.CategoryBanner_Hero:
                    imageLayoutData = GetCategoryBanner_Hero_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.CategoryTile_1x2:
                    imageLayoutData = GetCategoryTile_1x2_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.CategoryTile_2x1:
                    imageLayoutData = GetCategoryTile_2x1_ImageLayout(canvasInfo, deviceDensity);
                    break;

                case ImageLayoutType.CategoryTile_1x1:

                default:
                    imageLayoutData = GetCategoryTile_1x1_ImageLayout(canvasInfo, deviceDensity);
                    break;
            }

            return imageLayoutData;
        }


        /// <summary>
        /// Gets the favorite card image layout.
        /// </summary>
        /// <returns>The favorite_ card_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetFavorite_Card_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageWidth, imageHeight, imageMarginTop, imageMarginLeft, imageMarginRight;

            imageLayoutData = new ImageLyaoutData();

            // CategoryType is used first, and the build type only as a fallback.
            CategoryTypes category = CategoryType;

            //If we only have the product build type, then see if we can use that
            if (category == CategoryTypes.NONE)
            {
                category = GetCategoryFromProductBuildType();
            }

            // MEAL and MEAL_SUGGESTION_IMAGE always get the default layout, even when CategoryType
            // is set.
            switch (ProductBuildType)
            {
                //These fall back to the default layout
                case BuildType.MEAL:
                case BuildType.MEAL_SUGGESTION_IMAGE:
                    category = CategoryTypes.NONE;
                    break;
            }

            //Don't set the hot_food/meat_treat in the GetCategoryFromProductBuildType() function as the meal suggestion single uses this function
            if (category == CategoryTypes.MEAT_TREAT)
            {
                // MEAT_TREAT can only come from CategoryType. It is placed as SANDWICH or WRAP
                // depending on the build type; any other build type leaves it MEAT_TREAT, which
                // falls to the default branch.
                switch (ProductBuildType)
                {
                    //Check it was actually the meal build that was passed in
                    case BuildType.MEAL_BUILD:
                    case BuildType.MEAL_BUILD_EMAIL:
                        category = CategoryTypes.SANDWICH;
                        break;

                    case BuildType.WRAP:
                    case BuildType.WRAP_BUILD:
                    case BuildType.WRAP_BUILD_EMAIL:
                        category = CategoryTypes.WRAP;
                        break;
                }
            }

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.HOT_FOOD:
                    // The image is 1.733 times the canvas height, so it overflows the top and
                    // bottom and is cropped. For a 600 x 300 surface the image is 693.2 x 519.9,
                    // with top -109.95, right margin 76.8 and left edge 600 - 693.2 - 76.8 = -170.
                    imageHeight = (float)(canvasInfo.Height * 1.733);
                    // Dividing by 3 and then multiplying by 4 gives a 4:3 width-to-height ratio in
                    // floating point.
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginRight = (float)(canvasInfo.Width * 0.128);
                    imageMarginLeft = canvasInfo.Width - imageWidth - imageMarginRight;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                case CategoryTypes.WRAP:
                    // Wrap images have a fixed width of 288 units and a 3:4 portrait height. At
                    // density 2 this is 576 x 768 pixels, centred horizontally and anchored at the
                    // top whatever the canvas height.
                    imageWidth = (float)(288 * deviceDensity);
                    imageHeight = imageWidth / 3 * 4;
                    imageMarginTop = 0;
                    imageMarginLeft = (canvasInfo.Width - imageWidth) / 2;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                default:
                    // For a 600 x 300 surface this gives an image 356.8 wide and 267.6 high at
                    // (121.6, 16.2), centred both ways.
                    imageHeight = (float)(canvasInfo.Height * 0.892);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginLeft = (canvasInfo.Width - imageWidth) / 2;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;
            }

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the favorite tile image layout.
        /// </summary>
        /// <returns>The favorite_ tile_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetFavorite_Tile_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageWidth, imageHeight, imageMarginTop, imageMarginLeft, imageMarginRight;

            imageLayoutData = new ImageLyaoutData();

            // Category resolution follows the same rules as the favourite card layout.
            CategoryTypes category = CategoryType;

            //If we only have the product build type, then see if we can use that
            if (category == CategoryTypes.NONE)
            {
                category = GetCategoryFromProductBuildType();
            }

            switch (ProductBuildType)
            {
                //These fall back to the default layout
                case BuildType.MEAL:
                case BuildType.MEAL_SUGGESTION_IMAGE:
                    category = CategoryTypes.NONE;
                    break;
            }

            //Don't set the hot_food/meat_treat in the GetCategoryFromProductBuildType() function as the meal suggestion single uses this function
            if (category == CategoryTypes.MEAT_TREAT)
            {
                switch (ProductBuildType)
                {
                    //Check it was actually the meal build that was passed in
                    case BuildType.MEAL_BUILD:
                    case BuildType.MEAL_BUILD_EMAIL:
                        category = CategoryTypes.SANDWICH;
                        break;

                    case BuildType.WRAP:
                    case BuildType.WRAP_BUILD:
                    case BuildType.WRAP_BUILD_EMAIL:
                        category = CategoryTypes.WRAP;
                        break;
                }
            }

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.HOT_FOOD:
                    imageHeight = (float)(canvasInfo.Height * 1.733);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    // This matches the card layout except for a right margin of 0.166 of the
                    // width. On a 600 x 300 surface that is 99.6, giving a left edge of 600 -
                    // 693.2 - 99.6 = -192.8.
                    imageMarginRight = (float)(canvasInfo.Width * 0.166);
                    imageMarginLeft = canvasInfo.Width - imageWidth - imageMarginRight;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                case CategoryTypes.WRAP:
                    // There is a 3.5-unit inset on the left and top, and the right edge lands
                    // exactly on the canvas edge (left + width - left). The height is 4/3 of the
                    // width less twice the inset. At density 2 on a 300-pixel-wide surface, the
                    // rect is (7, 7, 300, 388.33).
                    imageMarginLeft = (float)(3.5 * deviceDensity);
                    imageMarginRight = -imageMarginLeft;
                    imageMarginTop = imageMarginLeft;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + canvasInfo.Width + imageMarginRight,
                                                           imageMarginTop + (canvasInfo.Width - imageMarginLeft + imageMarginRight) / 3 * 4);
                    break;

                default:
                    // The height is 0.905 of the canvas, at 4:3, and the image is centred both
                    // ways.
                    imageHeight = (float)(canvasInfo.Height * 0.905);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginLeft = (canvasInfo.Width - imageWidth) / 2;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;
            }

            return imageLayoutData;
        }


        /// <summary>
        /// Gets the category banner hero image layout.
        /// </summary>
        /// <returns>The category banner hero image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetCategoryBanner_Hero_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageMarginLeft, imageMarginRight, imageMarginTop;

            imageLayoutData = new ImageLyaoutData();

            CategoryTypes category = CategoryType;
            //Check if the category needs to be set based on the product build type
            if (category == CategoryTypes.NONE)
            {
                // With CategoryType NONE, this returns the build type's category.
                category = GetCategoryFromCategoryAndProductBuildType();
            }

            // MEAT_TREAT is placed by the build type's category, or as SANDWICH when the build
            // type maps to none.
            if (category == CategoryTypes.MEAT_TREAT)
            {
                CategoryTypes categoryFromProductType = GetCategoryFromProductBuildType();
                if (categoryFromProductType == CategoryTypes.NONE)
                {
                    category = CategoryTypes.SANDWICH;
                }
                else
                {
                    category = categoryFromProductType;
                }
            }

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.HOT_FOOD:
                    // The margins are fractions of the width. The right edge extends past the
                    // canvas by imageMarginRight, and the height is 4/3 of the resulting width.
                    // For a 1000-pixel-wide surface: left 309, right 1344, width 1035, height
                    // 1380, top -7 units.
                    imageMarginLeft = (float)(canvasInfo.Width * 0.309);
                    imageMarginRight = (float)(canvasInfo.Width * 0.344);
                    imageMarginTop = (float)(-7 * deviceDensity);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, canvasInfo.Width + imageMarginRight,
                                                           imageMarginTop + (canvasInfo.Width - imageMarginLeft + imageMarginRight) / 3 * 4);
                    break;

                case CategoryTypes.WRAP:
                case CategoryTypes.DRINK:
                case CategoryTypes.BREAKFAST:
                    // This uses the same scheme with a narrower image. At 1000 pixels wide: left
                    // 453, right 1333, width 880, height 1173.33, top 1 unit.
                    imageMarginLeft = (float)(canvasInfo.Width * 0.453);
                    imageMarginRight = (float)(canvasInfo.Width * 0.333);
                    imageMarginTop = (float)(1 * deviceDensity);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, canvasInfo.Width + imageMarginRight, 
                                                           imageMarginTop + (canvasInfo.Width - imageMarginLeft + imageMarginRight) / 3 * 4);
                    break;

                default:
                    //classic layout.  Standard 4:3 aspect ratio
                    imageMarginLeft = (float)(canvasInfo.Width * 0.461);
                    // At 1000 pixels wide: left 461, right 1453, width 992, height 744, top 17
                    // units.
                    imageMarginRight = (float)(canvasInfo.Width * 0.453);
                    imageMarginTop = (float)(17 * deviceDensity);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, canvasInfo.Width + imageMarginRight, 
                                                           imageMarginTop + (canvasInfo.Width - imageMarginLeft + imageMarginRight) / 4 * 3);
                    break;
            }

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the category tile 1x1 image layout.
        /// </summary>
        /// <returns>The category tile_1x1_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetCategoryTile_1x1_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageMarginLeft, imageMarginRight, imageMarginTop;

            imageLayoutData = new ImageLyaoutData();

            // Tile layouts take CategoryType first and fall back to the build type.
            CategoryTypes category = GetCategoryFromCategoryAndProductBuildType();
            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.MEAT_TREAT:
                case CategoryTypes.HOT_FOOD:
                    // The rect overhangs both sides by 16.9% of the width, and the negative
                    // imageMarginRight is used as the left edge. For a 300 x 300 tile: left -50.7,
                    // right 350.7, top 66.6, height 535.2, so the image runs past the bottom.
                    imageMarginLeft = (float)(canvasInfo.Width * 0.169);
                    imageMarginRight = -imageMarginLeft;
                    imageMarginTop = (float)(canvasInfo.Height * 0.222);

                    imageLayoutData.ImageRect = new SKRect(imageMarginRight, imageMarginTop, canvasInfo.Width + imageMarginLeft,
                                                           imageMarginTop + (canvasInfo.Width + 2 * imageMarginLeft) / 3 * 4);
                    break;

                case CategoryTypes.WRAP:
                case CategoryTypes.BREAKFAST:
                case CategoryTypes.SIDE:
                    // The image is full width and 3:4 portrait. For a 300 x 300 tile the top is
                    // 79.5 and the bottom 479.5.
                    imageMarginTop = (float)(canvasInfo.Height * 0.265);

                    imageLayoutData.ImageRect = new SKRect(0, imageMarginTop, canvasInfo.Width, imageMarginTop + (canvasInfo.Width) / 3 * 4);
                    break;

                default:
                    // The inset is a fraction of the height and is applied to the left, right and
                    // bottom edges. A 300 x 300 tile gives (32.4, 90.3, 267.6, 267.6), so the rect
                    // follows the tile's shape rather than 4:3.
                    imageMarginLeft = (float)(canvasInfo.Height * 0.108);
                    imageMarginRight = -imageMarginLeft;
                    imageMarginTop = (float)(canvasInfo.Height * 0.301);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, canvasInfo.Width - imageMarginLeft, canvasInfo.Height - imageMarginLeft);

                    break;
            }

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the category tile_1x2_ image layout.
        /// </summary>
        /// <returns>The category tile_1x2_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetCategoryTile_1x2_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageMarginLeft, imageMarginRight, imageMarginTop;

            imageLayoutData = new ImageLyaoutData();

            CategoryTypes category = GetCategoryFromCategoryAndProductBuildType();
            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.MEAT_TREAT:
                case CategoryTypes.HOT_FOOD:
                    // The image starts 14.5% of the height above the tile, with a 4.3% width inset
                    // on each side, at 4:3. A 400 x 200 tile gives (17.2, -29, 382.8, 245.2).
                    imageMarginLeft = (float)(canvasInfo.Width * 0.043);
                    imageMarginRight = imageMarginLeft;
                    imageMarginTop = (float)(canvasInfo.Height * 0.145);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, -imageMarginTop, canvasInfo.Width - imageMarginRight,
                                                           -imageMarginTop + (canvasInfo.Width - 2 * imageMarginLeft) / 4 * 3);
                    break;

                default:
                    // The top and bottom inset is a fraction of the width, not the height. The
                    // rect spans the full width and follows the tile's shape.
                    imageMarginTop = (float)(canvasInfo.Width * 0.093);

                    imageLayoutData.ImageRect = new SKRect(0, imageMarginTop, canvasInfo.Width, canvasInfo.Height - imageMarginTop);

                    break;
            }

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the category tile_2x1_ image layout.
        /// </summary>
        /// <returns>The category tile_2x1_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetCategoryTile_2x1_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageMarginLeft, imageMarginRight, imageMarginTop;

            imageLayoutData = new ImageLyaoutData();

            CategoryTypes category = GetCategoryFromCategoryAndProductBuildType();

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.MEAT_TREAT:
                case CategoryTypes.HOT_FOOD:
                    // The image overhangs 39.2% of the width on each side, at 3:4 portrait. A 200
                    // x 400 tile gives left -78.4, right 278.4, width 356.8, height 475.73, top
                    // 37.2.
                    imageMarginLeft = (float)(canvasInfo.Width * 0.392);
                    imageMarginRight = imageMarginLeft;
                    imageMarginTop = (float)(canvasInfo.Height * 0.093);

                    imageLayoutData.ImageRect = new SKRect(-imageMarginLeft, imageMarginTop, canvasInfo.Width + imageMarginRight,
                                                           imageMarginTop + (canvasInfo.Width + 2 * imageMarginLeft) / 3 * 4);
                    break;

                case CategoryTypes.WRAP:
                case CategoryTypes.SIDE:
                    // This uses the same scheme with a 27.7% overhang. A 200 x 400 tile gives left
                    // -55.4, right 255.4, top 46.4.
                    imageMarginLeft = (float)(canvasInfo.Width * 0.277);
                    imageMarginRight = imageMarginLeft;
                    imageMarginTop = (float)(canvasInfo.Height * 0.116);

                    imageLayoutData.ImageRect = new SKRect(-imageMarginLeft, imageMarginTop, canvasInfo.Width + imageMarginRight,
                                                           imageMarginTop + (canvasInfo.Width + 2 * imageMarginLeft) / 3 * 4);
                    break;

                default:
                    // A fixed 32-unit inset is applied top and bottom, and the image spans the
                    // full width, following the tile's shape.
                    imageMarginTop = (float)(32 * deviceDensity);

                    imageLayoutData.ImageRect = new SKRect(0, imageMarginTop, (float)canvasInfo.Width, canvasInfo.Height - imageMarginTop);

                    break;
            }

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the meal suggestion_card_ image layout.
        /// </summary>
        /// <returns>The meal suggestion_card_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetMealSuggestion_Card_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageWidth, imageHeight, imageMarginTop, imageMarginLeft, imageMarginRight;

            imageLayoutData = new ImageLyaoutData();

            //If we only have the build type, see if we can get the category from that.
            CategoryTypes category = GetCategoryFromProductBuildType();
            // Unlike the tile layouts, the build type wins here. CategoryType is used only when
            // the build type maps to NONE.
            if (category == CategoryTypes.NONE)
            {
                category = CategoryType;
            }

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.HOT_FOOD:
                    // The height is 1.768 of the canvas, so the image overflows the top and
                    // bottom. The right margin is about half the width.
                    imageHeight = (float)(canvasInfo.Height * 1.768);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginRight = (float)(canvasInfo.Width * 0.502);
                    imageMarginLeft = canvasInfo.Width - imageWidth - imageMarginRight;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                case CategoryTypes.WRAP:

                case CategoryTypes.BREAKFAST:
                    // The width is a fixed 192 units at 3:4 portrait, starting 14 units left of
                    // the canvas. At density 2 the rect is (-28, 14, 356, 526).
                    imageWidth = (float)(192 * deviceDensity);
                    imageHeight = imageWidth / 3 * 4;
                    imageMarginTop = (float)(7 * deviceDensity);
                    imageMarginLeft = (float)(-14 * deviceDensity);
                    imageMarginRight = imageMarginLeft + imageWidth;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                default:
                    imageHeight = (float)(canvasInfo.Height * 0.677);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    // The left edge is a fixed 4 units. The height is 0.677 of the canvas, centred
                    // vertically.
                    imageMarginLeft = (float)(4 * deviceDensity);

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;
            }

            //Offset the gradient so it's overlaying the image
            imageLayoutData.VerticalGradientOffset = (int)(103 * deviceDensity) / 2;

            return imageLayoutData;
        }

        /// <summary>
        /// Gets the list_tile_ image layout.
        /// </summary>
        /// <returns>The list_tile_ image layout.</returns>
        /// <param name="canvasInfo">Canvas info.</param>
        /// <param name="deviceDensity">Device density.</param>
        ImageLyaoutData GetListTile_ImageLayout(SKImageInfo canvasInfo, double deviceDensity)
        {
            ImageLyaoutData imageLayoutData;
            float imageWidth, imageHeight, imageMarginTop, imageMarginLeft, imageMarginRight;

            imageLayoutData = new ImageLyaoutData();

            //If we only have the build type, see if we can get the category from that.
            CategoryTypes category = GetCategoryFromProductBuildType();
            if (category == CategoryTypes.NONE)
            {
                category = CategoryType;
            }

            switch (category)
            {
                case CategoryTypes.SANDWICH:
                case CategoryTypes.HOT_FOOD:
                    // The height is 1.563 of the canvas, overflowing the top and bottom, with a
                    // right margin of 10.9% of the width.
                    imageHeight = (float)(canvasInfo.Height * 1.563);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginRight = (float)(canvasInfo.Width * 0.109);
                    imageMarginLeft = canvasInfo.Width - imageWidth - imageMarginRight;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                case CategoryTypes.WRAP:

                case CategoryTypes.BREAKFAST:
                    // The width is 121.9% of the canvas, centred horizontally so it overhangs both
                    // sides, at 3:4 with the top at 6.3% of the height.
                    imageWidth = (float)(canvasInfo.Width * 1.219);
                    imageHeight = imageWidth / 3 * 4;
                    imageMarginTop = (float)(canvasInfo.Height * 0.063);
                    imageMarginLeft = (canvasInfo.Width - imageWidth) / 2;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;

                default:
                    // The height is 0.703 of the canvas, at 4:3, centred both ways.
                    imageHeight = (float)(canvasInfo.Height * 0.703);
                    imageWidth = imageHeight / 3 * 4;
                    imageMarginTop = (canvasInfo.Height - imageHeight) / 2;
                    imageMarginLeft = (canvasInfo.Width - imageWidth) / 2;

                    imageLayoutData.ImageRect = new SKRect(imageMarginLeft, imageMarginTop, imageMarginLeft + imageWidth, imageMarginTop + imageHeight);
                    break;
            }

            //Offset the gradient so it's overlaying the image
            imageLayoutData.VerticalGradientOffset = (int)(103 * deviceDensity) / 2;

            return imageLayoutData;
        }

        /// <summary>
        /// Defines the <see cref="ImageLyaoutData" />
        /// </summary>
        struct ImageLyaoutData
        {
            /// <summary>
            /// This rect is in pixels of the surface it was computed for. SKRect.Empty marks it as
            /// needing recomputation on the next paint.
            /// </summary>
            public SKRect ImageRect;
            /// <summary>
            /// Pixels added to the Y of the hero gradient's centre. The meal suggestion and list
            /// tile layouts set it to half of 103 units, truncated: at density 3, (int)309 / 2 =
            /// 154.
            /// </summary>
            public int VerticalGradientOffset;
        }
    }
}
