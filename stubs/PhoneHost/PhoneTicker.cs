// Stand-in for the Android host: Xamarin.Forms.Platform.Android's AndroidTicker (the animation
// clock driven by Android's ValueAnimator). Here each pump of the UI thread is a frame.
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>
	/// The ticker Xamarin.Forms animations run on. While an animation runs, every pump of the UI
	/// thread sends it the milliseconds since the last frame, so it completes in real time.
	/// </summary>
	internal sealed class PhoneTicker : Ticker
	{
		#region Fields

		private bool m_IsRunning;

		#endregion

		#region Properties

		/// <summary>True while an animation (or other ticker work) is running.</summary>
		public bool IsRunning => m_IsRunning;

		#endregion

		#region Methods

		/// <summary>Sends one frame to the running animations; called on the UI thread.</summary>
		public void Tick()
		{
			if (m_IsRunning)
				SendSignals();
		}

		/// <inheritdoc/>
		protected override void EnableTimer()
		{
			m_IsRunning = true;
		}

		/// <inheritdoc/>
		protected override void DisableTimer()
		{
			m_IsRunning = false;
		}

		#endregion
	}
}
