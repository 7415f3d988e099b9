// Stands in for Xamarin.Essentials 1.8.1: DeviceDisplay, DisplayInfo, DisplayOrientation and DisplayRotation.
// The screen is a phone's.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's screen.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>The screen's size in pixels and its density.</summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }

    /// <summary>
    /// A screen's size in pixels, density, orientation and rotation.
    /// </summary>
    public readonly struct DisplayInfo : IEquatable<DisplayInfo>
    {
        /// <summary>
        /// Here the screen is always a 1080 by 2340 portrait phone at density 2.75, unlike
        /// Xamarin.Essentials, which reads the device's current screen.
        /// </summary>
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public DisplayRotation Rotation { get; }

        public bool Equals(DisplayInfo other) =>
            Width.Equals(other.Width) && Height.Equals(other.Height) && Density.Equals(other.Density) &&
            Orientation == other.Orientation && Rotation == other.Rotation;

        public override bool Equals(object obj) => obj is DisplayInfo && Equals((DisplayInfo)obj);

        public override int GetHashCode() => (Width, Height, Density, Orientation, Rotation).GetHashCode();

        public override string ToString() =>
            $"{nameof(Height)}: {Height}, {nameof(Width)}: {Width}, {nameof(Density)}: {Density}, " +
            $"{nameof(Orientation)}: {Orientation}, {nameof(Rotation)}: {Rotation}";

        public static bool operator ==(DisplayInfo left, DisplayInfo right) => left.Equals(right);

        public static bool operator !=(DisplayInfo left, DisplayInfo right) => !left.Equals(right);
    }

    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum DisplayRotation
    {
        Unknown = 0,
        Rotation0 = 1,
        Rotation90 = 2,
        Rotation180 = 3,
        Rotation270 = 4
    }
}
