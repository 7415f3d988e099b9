// Stand-in for the Android host: the UI thread's looper (Android.OS.Looper/Handler) that
// Xamarin.Forms.Platform.Android posts to. Here the host or a test pumps it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace PhoneHost
{
	/// <summary>
	/// The phone's UI thread: a queue of work, the timers started with Device.StartTimer and a
	/// SynchronizationContext, so awaits made on the UI thread come back to it. Nothing runs until
	/// the thread that owns it pumps (<see cref="PhonePlatform.Pump"/>).
	/// </summary>
	internal sealed class PhoneMainThread : SynchronizationContext
	{
		#region Fields

		/// <summary>Most queued actions run in one pump, so work that keeps queueing itself can't hang it.</summary>
		private const int MaxActionsPerPump = 10000;

		private readonly object m_Lock = new object();
		private readonly Queue<Action> m_Queue = new Queue<Action>();
		private readonly List<Timer> m_Timers = new List<Timer>();
		private readonly Stopwatch m_Clock = Stopwatch.StartNew();
		private readonly AutoResetEvent m_WorkArrived = new AutoResetEvent(false);
		private Thread m_Thread;

		#endregion

		#region Nested types

		/// <summary>A timer started with Device.StartTimer: runs its callback every interval while it returns true.</summary>
		private sealed class Timer
		{
			public TimeSpan Interval;
			public TimeSpan Due;
			public Func<bool> Callback;
		}

		#endregion

		#region Properties

		/// <summary>True when called from any thread but the UI thread.</summary>
		public bool IsInvokeRequired => Thread.CurrentThread != m_Thread;

		/// <summary>True while queued work waits to run.</summary>
		public bool HasWork
		{
			get { lock (m_Lock) return m_Queue.Count > 0; }
		}

		/// <summary>True while a timer is running.</summary>
		public bool HasTimers
		{
			get { lock (m_Lock) return m_Timers.Count > 0; }
		}

		#endregion

		#region Methods

		/// <summary>Makes the calling thread the UI thread, with this as its SynchronizationContext.</summary>
		public void Bind()
		{
			m_Thread = Thread.CurrentThread;
			SetSynchronizationContext(this);
		}

		/// <summary>Queues an action to run on the UI thread.</summary>
		public void BeginInvoke(Action action)
		{
			lock (m_Lock)
				m_Queue.Enqueue(action);
			m_WorkArrived.Set();
		}

		/// <summary>Starts a timer: <paramref name="callback"/> runs on the UI thread after each interval until it returns false.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			lock (m_Lock)
				m_Timers.Add(new Timer { Interval = interval, Due = m_Clock.Elapsed + interval, Callback = callback });
			m_WorkArrived.Set();
		}

		/// <summary>Drops queued work and timers (the process of the previous app is gone).</summary>
		public void Clear()
		{
			lock (m_Lock)
			{
				m_Queue.Clear();
				m_Timers.Clear();
			}
		}

		/// <summary>Runs the queued work and the timers that are due. Returns true if anything ran.</summary>
		public bool RunPending()
		{
			bool ran = false;
			for (int i = 0; i < MaxActionsPerPump; i++)
			{
				Action action;
				lock (m_Lock)
				{
					if (m_Queue.Count == 0)
						break;
					action = m_Queue.Dequeue();
				}
				action();
				ran = true;
			}

			List<Timer> due = new List<Timer>();
			lock (m_Lock)
			{
				TimeSpan now = m_Clock.Elapsed;
				due.AddRange(m_Timers.FindAll(t => t.Due <= now));
			}
			foreach (Timer timer in due)
			{
				bool again = timer.Callback();
				lock (m_Lock)
				{
					if (again)
						timer.Due = m_Clock.Elapsed + timer.Interval;
					else
						m_Timers.Remove(timer);
				}
				ran = true;
			}
			return ran;
		}

		/// <summary>Waits until work is queued or <paramref name="timeout"/> has passed.</summary>
		public void Wait(TimeSpan timeout)
		{
			if (timeout > TimeSpan.Zero)
				m_WorkArrived.WaitOne(timeout);
		}

		/// <inheritdoc/>
		public override void Post(SendOrPostCallback d, object state)
		{
			BeginInvoke(() => d(state));
		}

		/// <inheritdoc/>
		public override void Send(SendOrPostCallback d, object state)
		{
			if (!IsInvokeRequired)
			{
				d(state);
				return;
			}
			using (ManualResetEventSlim done = new ManualResetEventSlim())
			{
				ExceptionDispatchInfo error = null;
				BeginInvoke(() =>
				{
					try { d(state); }
					catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
					finally { done.Set(); }
				});
				done.Wait();
				error?.Throw();
			}
		}

		/// <inheritdoc/>
		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		#endregion
	}
}
