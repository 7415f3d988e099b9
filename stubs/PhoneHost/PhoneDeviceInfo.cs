// Stand-in for the Android host: Xamarin.Forms.Platform.Android's AndroidDeviceInfo (Device.Info),
// the screen of a common Android phone.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>The phone's screen: <see cref="PhonePlatform.ScreenSize"/> in dp at 3 pixels per dp, portrait.</summary>
	internal sealed class PhoneDeviceInfo : DeviceInfo
	{
		#region Fields

		private const double Density = 3;

		#endregion

		#region Constructor

		/// <summary>Creates the screen, held upright.</summary>
		public PhoneDeviceInfo()
		{
			CurrentOrientation = DeviceOrientation.Portrait;
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override Size PixelScreenSize => new Size(PhonePlatform.ScreenSize.Width * Density, PhonePlatform.ScreenSize.Height * Density);

		/// <inheritdoc/>
		public override Size ScaledScreenSize => PhonePlatform.ScreenSize;

		/// <inheritdoc/>
		public override double ScalingFactor => Density;

		#endregion
	}
}
