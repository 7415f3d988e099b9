// Stand-in for the Android head's IPushNotificationService: the push service's registration (the
// FCM token the phone is given, handed to the app as its messaging service does), the app's
// notification setting and the SIM's carrier.
using System;
using System.IO;
using PriroTix.UI.Helpers;
using Simplicity.UI.XF.IDependencies;
using Xamarin.Forms;

namespace PhoneHost.Services
{
	/// <summary>
	/// Push notifications on the phone stand-in: registering gives the app this install's device
	/// token (made once and kept in the state folder, as the push service keeps it per install),
	/// which goes to <see cref="PushNotificationHelper.SendRegistrationToServer"/> as the phone's
	/// token callback sends it.
	/// </summary>
	public class PushNotificationService : IPushNotificationService
	{
		#region Fields

		/// <summary>The carrier the phone's SIM names.</summary>
		public const string CarrierName = "Android";

		private const string TokenFileName = "push-token";

		#endregion

		#region Properties

		/// <summary>Whether the user allows the app's notifications (Android allows them until the user turns them off).</summary>
		public static bool NotificationsEnabled { get; set; } = true;

		/// <summary>This install's device token: made on first use, kept in the state folder.</summary>
		public static string DeviceToken
		{
			get
			{
				string path = Path.Combine(PhonePlatform.StateDirectory, TokenFileName);
				if (!File.Exists(path))
				{
					Directory.CreateDirectory(PhonePlatform.StateDirectory);
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}

		#endregion

		#region Methods

		/// <summary>Registers with the push service; the token comes back to the app on the UI thread.</summary>
		public void RegisterPushNotification()
		{
			string token = DeviceToken;
			Device.BeginInvokeOnMainThread(() => PushNotificationHelper.SendRegistrationToServer(token, Device.RuntimePlatform));
		}

		/// <summary>Whether the user allows the app's notifications.</summary>
		public bool AreNotificationsEnabled()
		{
			return NotificationsEnabled;
		}

		/// <summary>The SIM's carrier.</summary>
		public string GetCarrierName()
		{
			return CarrierName;
		}

		#endregion
	}
}
