/*
 * Counts down whole seconds on one shared System.Timers.Timer and runs a callback when the count
 * reaches zero. The single instance comes from Instance. Init must create the one-second timer
 * before Start can do anything, since Start and Stop skip a missing timer. Each tick decrements
 * the count; a tick that finds the count already at zero stops the timer and clears the tracking
 * cache instead.
 */
using System;
using PriroTix.UI.Models;
using Simplicity.UI.XF.Popup;
using Xamarin.Forms;
using PriroTix.UI.Core;
using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.PromptTypes;

namespace PriroTix.UI.Helpers
{
	public class TrackingPermissionTimer
	{
		private static bool debugTrackingPermissionTimer = false;

		private bool m_debugTrackingPermission = false;
		private static TrackingPermissionTimer m_Instance;
		private System.Timers.Timer m_Timer;
		private int m_Seconds;
		private Action m_Action;

		private bool m_DebugTimedAction = true;

		private bool m_IsRunning;

		public void Init()
		{
			//1 second interval in milliseconds
			m_Timer = new System.Timers.Timer(1000);
			m_Timer.Elapsed += Timer_Elapsed;
		}

		public static TrackingPermissionTimer Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new TrackingPermissionTimer();
				}

				return m_Instance;
			}
		}

		public int TimeLeft => m_Seconds;

		/// <summary>
		/// Set only by Start and Stop, so it stays true after the countdown stops the timer by
		/// itself.
		/// </summary>
		public bool IsRunning => m_IsRunning;

		/// <summary>
		/// Elapsed is raised on a thread-pool thread, so the action does not run on the UI thread.
		/// </summary>
		private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (m_Seconds > 0)
			{
				m_Seconds--;

				// For example, Start(2, …) fires the action on the second tick, as the count goes
				// from 2 to 1 to 0.
				if (m_Seconds < 1)
				{
					m_Timer.Stop();

					if (m_Action != null)
					{
						m_Action();
					}
				}
			}
			else
			{
				// Reached when Start was given zero or a negative count: the first tick stops the
				// timer and clears the tracking cache without running the action.
				m_Timer.Stop();

				TrackingCacheHelper.ClearCacheAsync();
			}
		}

		public void Start(int seconds, Action action, bool debugTrackingPermission = false)
		{
			m_debugTrackingPermission = debugTrackingPermission;

			m_Seconds = seconds;
			m_Action = action;

			m_Timer?.Start();

			m_IsRunning = true;
		}

		public void Stop(bool debugTrackingPermission = false)
		{
			m_Timer?.Stop();
			
			m_IsRunning = false;
		}
	}
}
