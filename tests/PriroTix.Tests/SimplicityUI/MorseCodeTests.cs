using System;
using System.Collections.Generic;
using System.Threading;
using Simplicity.UI.XF.Effects;
using Simplicity.UI.XF.Gestures;
using Xamarin.Forms;
using Xunit;

namespace PriroTix.Tests.SimplicityUI
{
    public class MorseCodeTests
    {
        /// <summary>
        /// Taps the letters' dots and dashes; the first tap of each next letter comes after a
        /// letter pause, and the last letter ends when the recognizer's pause timer runs out.
        /// </summary>
        private static List<MorseCodeMessageChangedEventArgs> TapLetters(MorseCodeGestureRecognizer recognizer, params string[] letters)
        {
            var messages = new List<MorseCodeMessageChangedEventArgs>();
            var changed = new AutoResetEvent(false);
            recognizer.MessageChanged += (sender, e) => { lock (messages) messages.Add(e); changed.Set(); };

            foreach (var letter in letters)
            {
                for (var i = 0; i < letter.Length; i++)
                {
                    var start = i == 0 ? DateTime.Now.AddSeconds(1) : DateTime.Now;
                    var type = letter[i] == '-' ? TapActionType.LongTap : TapActionType.ShortTap;
                    recognizer.Tapped(new TapActionEventArgs(0, type, start, start, Point.Zero, Point.Zero));
                }
            }

            // The pause after the last letter is measured in real time (900 ms).
            while (changed.WaitOne(TimeSpan.FromSeconds(2))) { }
            return messages;
        }

        [Fact]
        public void TapsDecodeToMessage()
        {
            var recognizer = new MorseCodeGestureRecognizer(TimeSpan.FromSeconds(10), 5);

            var messages = TapLetters(recognizer, "...", "---", "...");

            Assert.Equal(new[] { "S", "SO", "SOS" }, messages.ConvertAll(m => m.Message));
            Assert.Equal("... --- ...", messages[2].MorseCode);
        }

        [Fact]
        public void TapsThatAreNoMorseLetterGiveNoMessage()
        {
            var recognizer = new MorseCodeGestureRecognizer(TimeSpan.FromSeconds(10), 5);

            var messages = TapLetters(recognizer, "......--");

            Assert.Empty(messages);
        }
    }
}
