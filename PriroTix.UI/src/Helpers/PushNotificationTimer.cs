/*
 * Runs a once-per-second countdown on a System.Timers.Timer and calls a stored action when the
 * count reaches zero. Instance lazily creates a shared object. Init must be called once to create
 * the timer and hook Elapsed, and Start then sets the seconds and the action. Elapsed runs on a
 * thread-pool thread and decrements the count that TimeLeft reports.
 */
using PriroTix.UI.Models;
using System;
using System.Timers;

namespace PriroTix.UI.Helpers
{
    public class PushNotificationTimer
    {
        private static bool debugPushNotificationTimer;
        bool m_debugPushNotification = false;

        private static PushNotificationTimer m_Instance = null;
        private Timer m_Timer = null;
        private int m_Seconds = 0;
        private Action m_Action = null;
        /// <summary>
        /// Set by Start and cleared only by Stop; when the count reaches zero, Timer_Elapsed stops
        /// the timer but leaves this true.
        /// </summary>
        private bool m_IsRunning = false;
        private bool m_DebugTimedAction = true;

        public PushNotificationTimer()
        {

        }

        public void Init()
        {
            m_Timer = new Timer(1000);
            m_Timer.Elapsed += Timer_Elapsed;

        }
        public static PushNotificationTimer Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new PushNotificationTimer();
                }

                return m_Instance;
            }
        }

        public int TimeLeft => m_Seconds;
        public bool IsRunning => m_IsRunning;

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (m_Seconds > 0)
            {
                m_Seconds--;

                if (m_DebugTimedAction)
                {
                }

                // Example: Start(3, action) counts down 2, 1, 0 on successive ticks, then stops
                // the timer and runs the action on the timer thread about three seconds after
                // Start.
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
                // Reached when a tick finds no seconds left, such as after Start(0); the timer
                // stops and the notification cache is cleared without awaiting the result.
                m_Timer.Stop();
                NotificationCacheHelper.ClearCacheAsync();
            }
        }

        public void Start(int seconds, Action action, bool debugPushNotification = false)
        {
            m_debugPushNotification = debugPushNotification;
            m_Seconds = seconds;
            m_Action = action;
            // Before Init the timer is null, so nothing ticks even though IsRunning becomes true.
            m_Timer?.Start();
            m_IsRunning = true;

            if (m_Timer != null && m_DebugTimedAction)
            {                
            }
        }

        public void Stop(bool debugPushNotification = false)
        {
            m_Timer?.Stop();
            m_IsRunning = false;

            if (m_Timer != null && m_DebugTimedAction)
            {
            }
        }
    }
}
