// Stands in for Xamarin.Essentials 1.8.1: DeviceInfo, DevicePlatform, DeviceIdiom and DeviceType,
// answering as an Android phone would.
using System;
using System.Runtime.InteropServices;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device the app runs on: an Android phone.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>The model (Android's Build.MODEL): here the system the phone runs on.</summary>
        public static string Model => RuntimeInformation.OSDescription;

        /// <summary>The manufacturer (Android's Build.MANUFACTURER, "unknown" when the build names none).</summary>
        public static string Manufacturer => "unknown";

        /// <summary>The name the user gave the device.</summary>
        public static string Name => Environment.MachineName;

        /// <summary>The operating system's version as a string.</summary>
        public static string VersionString => Version.ToString();

        /// <summary>The operating system's version.</summary>
        public static Version Version => Environment.OSVersion.Version;

        /// <summary>Always Android.</summary>
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>Always a phone.</summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        /// <summary>No phone hardware is there, so the device is a virtual one, as on an emulator.</summary>
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>
    /// Whether the device is a real one or an emulator.
    /// </summary>
    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }

    /// <summary>
    /// The operating system, compared by its name.
    /// </summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string devicePlatform;

        public static DevicePlatform Android { get; } = new DevicePlatform(nameof(Android));

        public static DevicePlatform iOS { get; } = new DevicePlatform(nameof(iOS));

        public static DevicePlatform macOS { get; } = new DevicePlatform(nameof(macOS));

        public static DevicePlatform tvOS { get; } = new DevicePlatform(nameof(tvOS));

        public static DevicePlatform Tizen { get; } = new DevicePlatform(nameof(Tizen));

        public static DevicePlatform UWP { get; } = new DevicePlatform(nameof(UWP));

        public static DevicePlatform watchOS { get; } = new DevicePlatform(nameof(watchOS));

        public static DevicePlatform Unknown { get; } = new DevicePlatform(nameof(Unknown));

        DevicePlatform(string devicePlatform)
        {
            if (devicePlatform == null)
                throw new ArgumentNullException(nameof(devicePlatform));

            if (devicePlatform.Length == 0)
                throw new ArgumentException(nameof(devicePlatform));

            this.devicePlatform = devicePlatform;
        }

        public static DevicePlatform Create(string devicePlatform) => new DevicePlatform(devicePlatform);

        public bool Equals(DevicePlatform other) => string.Equals(devicePlatform, other.devicePlatform, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform && Equals((DevicePlatform)obj);

        public override int GetHashCode() => devicePlatform == null ? 0 : devicePlatform.GetHashCode();

        public override string ToString() => devicePlatform ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>
    /// The kind of device, compared by its name.
    /// </summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string deviceIdiom;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom(nameof(Phone));

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom(nameof(Tablet));

        public static DeviceIdiom Desktop { get; } = new DeviceIdiom(nameof(Desktop));

        public static DeviceIdiom TV { get; } = new DeviceIdiom(nameof(TV));

        public static DeviceIdiom Watch { get; } = new DeviceIdiom(nameof(Watch));

        public static DeviceIdiom Unknown { get; } = new DeviceIdiom(nameof(Unknown));

        DeviceIdiom(string deviceIdiom)
        {
            if (deviceIdiom == null)
                throw new ArgumentNullException(nameof(deviceIdiom));

            if (deviceIdiom.Length == 0)
                throw new ArgumentException(nameof(deviceIdiom));

            this.deviceIdiom = deviceIdiom;
        }

        public static DeviceIdiom Create(string deviceIdiom) => new DeviceIdiom(deviceIdiom);

        public bool Equals(DeviceIdiom other) => string.Equals(deviceIdiom, other.deviceIdiom, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom && Equals((DeviceIdiom)obj);

        public override int GetHashCode() => deviceIdiom == null ? 0 : deviceIdiom.GetHashCode();

        public override string ToString() => deviceIdiom ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }
}
