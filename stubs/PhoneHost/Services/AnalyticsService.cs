// Stand-in for the Android head's IAnalyticsService (Firebase Analytics): the events the app sends
// are kept on the phone, in order, while collection is on.
using System.Collections.Generic;
using Simplicity.UI.XF.IDependencies;

namespace PhoneHost.Services
{
	/// <summary>The analytics back end of the phone stand-in: records each event sent while collection is on.</summary>
	public class AnalyticsService : IAnalyticsService
	{
		#region Fields

		private static readonly List<KeyValuePair<string, Dictionary<string, string>>> m_Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

		#endregion

		#region Properties

		/// <summary>Whether events are collected (Firebase collects until told not to).</summary>
		public static bool IsCollectionEnabled { get; private set; } = true;

		/// <summary>The events collected, oldest first: name and parameters.</summary>
		public static IReadOnlyList<KeyValuePair<string, Dictionary<string, string>>> Events => m_Events;

		#endregion

		#region Methods

		/// <summary>Turns collection on or off.</summary>
		public void SetAnalyticsCollectionEnabled(bool enabled)
		{
			IsCollectionEnabled = enabled;
		}

		/// <summary>Records the event, unless collection is off.</summary>
		public void TrackEvent(string name, Dictionary<string, string> parameters)
		{
			if (IsCollectionEnabled)
				m_Events.Add(new KeyValuePair<string, Dictionary<string, string>>(name, parameters == null ? null : new Dictionary<string, string>(parameters)));
		}

		#endregion
	}
}
