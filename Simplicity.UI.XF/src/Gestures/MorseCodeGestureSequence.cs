using System;
using System.Text;
using System.Timers;
using Simplicity.UI.XF.Effects;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Gestures
{
	/// <summary>
	/// Morse code gesture sequence.
	/// </summary>
	public class MorseCodeGestureSequence : ITapGestureSequence, IDisposable
	{
		public event MorseCodeMessageChangedEventHandler MessageChanged;
		const double DOT_DURATION = 300;
		string m_MorseCodeCharSequence = string.Empty;
		StringBuilder m_Message = new StringBuilder();
		/// <summary>
		/// With a 300 ms dot these give 900 ms to end a letter and 2100 ms to end a word.
		/// </summary>
		TimeSpan m_CharacterSeparatorDuration = TimeSpan.FromMilliseconds(DOT_DURATION*3);
        TimeSpan m_WordSeparatorMinimumDuration = TimeSpan.FromMilliseconds(DOT_DURATION*7);
        TimeSpan m_Timeout = TimeSpan.FromMilliseconds(5000);
		System.Timers.Timer m_CharaterWaitTimer = new System.Timers.Timer(); 
		System.Timers.Timer m_TimeoutTimer = new System.Timers.Timer();
		DateTime? m_StartTime;
        DateTime? m_LastTapTime;
		bool m_IsComplete = false;
        bool m_IsInvalid = false;
		int m_MaximumMessageLength = -1;
		TimeSpan m_MaximumDuration = TimeSpan.MaxValue;
        bool m_AppendSpaceBeforeNextCharacter = false;
		bool m_IsDisposed = false;
		bool m_AllowWords = false;

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="MorseCodeGestureSequence"/> class.
		/// </summary>
		public MorseCodeGestureSequence()
		{
			this.m_TimeoutTimer.Enabled = false;
			// One-shot timers, restarted on every tap.
			this.m_TimeoutTimer.AutoReset = false;
			this.m_TimeoutTimer.Interval = this.m_Timeout.TotalMilliseconds;
			this.m_TimeoutTimer.Elapsed += this.OnTimeoutTimerElapsed;

			this.m_CharaterWaitTimer.Enabled = false;
			this.m_CharaterWaitTimer.AutoReset = false;
			this.m_CharaterWaitTimer.Interval = this.m_CharacterSeparatorDuration.TotalMilliseconds;
			this.m_CharaterWaitTimer.Elapsed += this.OnCharacterWaitTimerElapsed;
		}

		/// <summary>
		/// Dispose the timers.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
            if (!m_IsDisposed)
            {
                if (disposing)
                {
					this.m_CharaterWaitTimer.Stop();
					this.m_CharaterWaitTimer.Elapsed -= this.OnTimeoutTimerElapsed;
					this.m_CharaterWaitTimer.Dispose();
					this.m_CharaterWaitTimer = null;

					this.m_TimeoutTimer.Stop();
					this.m_TimeoutTimer.Elapsed -= this.OnCharacterWaitTimerElapsed;
					this.m_TimeoutTimer.Dispose();
					this.m_TimeoutTimer = null;
				}
				else
				{
					// Without disposing, the timers are only released, not stopped or disposed.
					this.m_CharaterWaitTimer = null;
					this.m_TimeoutTimer = null;
				}
                m_IsDisposed = true;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this
		/// <see cref="MorseCodeGestureSequence"/> allows words.
		/// </summary>
		/// <value><c>true</c> if allow words; otherwise, <c>false</c>.</value>
		public bool AllowWords
		{
			get { return m_AllowWords; }
			set { m_AllowWords = value; }
		}

		/// <summary>
		/// Gets or sets the maximum duration.
		/// </summary>
		/// <value>The maximum duration.</value>
		public TimeSpan MaximumDuration
		{
			get { return m_MaximumDuration; }
			set { m_MaximumDuration = value; }
		}

		/// <summary>
		/// Gets or sets the maximum length of the message.
		/// </summary>
		/// <value>The length of the maximum message.</value>
		public Int32 MaximumMessageLength
		{
			get { return m_MaximumMessageLength; }
			set { m_MaximumMessageLength = value; }
		}

		/// <summary>
		/// The user tapped the gesture detector.
		/// </summary>
		public void Tapped()
		{
			var now = DateTime.Now;
			// A synthesized short tap always decodes as a dot.
			var tapArgs = new TapActionEventArgs(0, TapActionType.ShortTap, now, now, Point.Zero, Point.Zero);
			OnTap(tapArgs);
		}

		/// <summary>
		/// The user tapped the gesture detector.
		/// </summary>
		/// <param name="tapArgs">Tap arguments.</param>
		public void Tapped(TapActionEventArgs tapArgs)
		{
			OnTap(tapArgs);
		}

        private void OnTap(TapActionEventArgs tapArgs)
        {
			var action = tapArgs.ActionType;
			
			//Cancel existing timer;
			m_CharaterWaitTimer.Stop();
			m_TimeoutTimer.Stop();

			//Reset sequence if maximum duration exceeded
			if (!m_StartTime.HasValue)
			{
                m_StartTime = DateTime.Now;
			}

            // With the default of TimeSpan.MaxValue this never resets.
            if (DateTime.Now.Subtract(m_StartTime.Value) > this.MaximumDuration)
            {
                Reset();
            }

			TimeSpan timeSinceLastTap;
			if (!m_LastTapTime.HasValue)
			{
				timeSinceLastTap = TimeSpan.Zero;
			}
			else
			{
				// Measured from when the previous tap was handled to when this tap started; for
				// the parameterless Tapped both are the current time.
				timeSinceLastTap = tapArgs.StartTime.Subtract(m_LastTapTime.Value);
			}
			// A 2100 ms gap is also past the 900 ms letter gap, so the previous letter is already
			// closed; the space is written only before the next decoded letter.
			if (m_AllowWords && timeSinceLastTap >= m_WordSeparatorMinimumDuration)
			{
				m_AppendSpaceBeforeNextCharacter = true;
			}

            if (!m_LastTapTime.HasValue)
            {
                // The first tap after a reset always begins a new letter.
                m_MorseCodeCharSequence = this.TapActionToMorseCode(action);
            }
            else if (tapArgs.StartTime.Subtract(m_LastTapTime.Value) >= this.m_CharacterSeparatorDuration)
            {
                // Usually a no-op, because the character wait timer has already flushed the
                // pending letter after 900 ms.
                ProcessMorseCodeSequence();
                m_MorseCodeCharSequence = this.TapActionToMorseCode(action);
            }
            else
			{
				m_MorseCodeCharSequence += this.TapActionToMorseCode(action);
			}

            m_LastTapTime = DateTime.Now;

			//Restart timer to determine the end of a character
			if (!string.IsNullOrEmpty(m_MorseCodeCharSequence))
			{
                m_CharaterWaitTimer.Interval = this.m_CharacterSeparatorDuration.TotalMilliseconds;
                m_CharaterWaitTimer.Start();
			}

            //Restart the sequence timeout timer
            m_TimeoutTimer.Interval = m_Timeout.TotalMilliseconds;
            m_TimeoutTimer.Start();
        }

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so decoding and
		/// MessageChanged can run off the UI thread.
		/// </summary>
		void OnTimeoutTimerElapsed (object sender, ElapsedEventArgs e)
		{
			m_CharaterWaitTimer.Stop();
			this.ProcessMorseCodeSequence();
            // A timeout with no decoded letter leaves the sequence incomplete.
            if (m_Message.Length > 0)
            {
                m_IsComplete = true;
            }
		}
		
		void OnCharacterWaitTimerElapsed (object sender, ElapsedEventArgs e)
		{
			this.ProcessMorseCodeSequence();
		}

		void ProcessMorseCodeSequence()
		{
			if (!string.IsNullOrEmpty(m_MorseCodeCharSequence))
			{
				if (MorseCode.IsValidMorseCodeCharacterSequence(m_MorseCodeCharSequence))
				{
					//Check to see if a space before the character needs to be prepended
					if (m_AppendSpaceBeforeNextCharacter)
					{
						m_Message.Append(' ');
						m_AppendSpaceBeforeNextCharacter = false;
					}

					m_Message.Append(MorseCode.GetCharacterFromMorseCode(m_MorseCodeCharSequence));
					m_MorseCodeCharSequence = string.Empty;

					//Notify listeners that the message has changed
					this.OnMessageChanged();

					//Check to see if our message length has reached its max
					if (m_MaximumMessageLength > 0 && m_Message.Length >= m_MaximumMessageLength)
					{
						m_IsComplete = true;
					}
				}
				else
				{
					// An unknown dot/dash pattern throws away the whole message, not just the
					// letter.
					this.Reset();
				}
			}
		}

		void OnMessageChanged()
		{
			var message = m_Message.ToString();
			// Listeners get the text and its Morse encoding together.
			var args = new MorseCodeMessageChangedEventArgs(
				message, MorseCode.EncodeString(message));
			MessageChanged?.Invoke(this, args);
		}

		string TapActionToMorseCode(TapActionType tapAction)
		{
			switch (tapAction)
			{
				case TapActionType.LongTap:
					return "-";
				default:
					// Any action other than a long tap counts as a dot.
					return ".";
			}
		}

		/// <summary>
		/// Reset, clear waiting gestures.
		/// </summary>
		public void Reset ()
		{
			m_CharaterWaitTimer.Stop ();
			m_TimeoutTimer.Stop ();
            m_StartTime = null;
            m_LastTapTime = null;
            m_StartTime = null;
			m_IsComplete = false;
            m_IsInvalid = false;
			m_MorseCodeCharSequence = string.Empty;
			m_Message.Clear();
            m_AppendSpaceBeforeNextCharacter = false;
		}

		/// <summary>
		/// Is the gesture squence complete.
		/// </summary>
		/// <returns><c>true</c>, if gesture squence is complete, <c>false</c> otherwise.</returns>
		public bool IsComplete()
		{
			return m_IsComplete;
		}

		/// <summary>
		/// Is the gesture squence still valid.
		/// </summary>
		/// <returns><c>true</c>, if gesture squence is still valid, <c>false</c> otherwise.</returns>
		public bool IsValid()
		{
            bool isValid = false;
            // Valid only after at least one tap and within MaximumDuration of the first.
            if (!this.m_IsInvalid && m_StartTime.HasValue)
            {
				if (DateTime.Now.Subtract(m_StartTime.Value) <= MaximumDuration)
				{
					isValid = true;
				}
            }
            return isValid;
		}
	}
}
