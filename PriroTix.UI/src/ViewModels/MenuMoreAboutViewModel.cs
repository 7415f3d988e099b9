/*
 * Runs the About menu: three commands open content pages, and taps passed to Tapped feed a
 * Morse-code gesture recognizer. Each time the recognized message changes, it is shown through
 * TapMessage and TapMessageCode and its SHA-256 hash is compared with a stored key phrase. A match
 * clears the message and prompts for a pass phrase, which is checked the same way before the Game
 * page opens. A non-matching message of five or more characters is cleared.
 */
using System;
using System.Text;
using System.Windows.Input;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Simplicity.UI.XF.Gestures;
using Simplicity.UI.XF.Effects;
using System.Security.Cryptography;

namespace PriroTix.UI.ViewModels
{
    public class MenuMoreAboutViewModel : BaseViewModel
    {
        #region Fields
        private string m_TapMessageCode;
        private string m_TapMessage;
        private MorseCodeGestureRecognizer m_TapSequenceRecognizer;

        #endregion

        #region Commands
        public ICommand OurFreshStoryCommand
        {
            get { return new Command(OurFreshStory); }
        }
        public ICommand PrivacyPolicyCommand
        {
            get { return new Command(PrivacyPolicy); }
        }
        public ICommand TermsAndConditionsCommand
        {
            get { return new Command(TermsAndConditions); }
        }

        #endregion

        #region Constructors

        public MenuMoreAboutViewModel()
        {
            // The recognizer is built with a 10-second span and 5. Its MessageChanged event drives
            // OnTapMessageChanged.
            m_TapSequenceRecognizer = new MorseCodeGestureRecognizer(TimeSpan.FromSeconds(10), 5);
            m_TapSequenceRecognizer.MessageChanged += OnTapMessageChanged;
        }

        #endregion

        #region Properties
        public string TapMessageCode
        {
            get { return m_TapMessageCode; }
            // The equality guard avoids raising PropertyChanged when the value does not change,
            // for example when an already empty message is cleared.
            set { if (m_TapMessageCode != value) { m_TapMessageCode = value; OnPropertyChanged(nameof(TapMessageCode)); } }
        }

        public string TapMessage
        {
            get { return m_TapMessage; }
            set { if (m_TapMessage != value) { m_TapMessage = value; OnPropertyChanged(nameof(TapMessage)); } }
        }

        public bool ShowTapMessage
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Methods

        private void OurFreshStory()
        {
            NavigateFromTap(PageType.FreshStory);
        }

        private void PrivacyPolicy()
        {
            NavigateFromTap(PageType.PrivacyPolicy);
        }

        private void TermsAndConditions()
        {
            NavigateFromTap(PageType.TermsAndConditions);
        }

        /// <summary>
        /// Hash comparison needs an exact match, so any difference in case or spacing in the tapped
        /// message fails. Both the clearing and the prompt are posted through
        /// Device.BeginInvokeOnMainThread, so they run on the UI thread.
        /// </summary>
        private void OnTapMessageChanged(object sender, MorseCodeMessageChangedEventArgs e)
        {
            TapMessage = e.Message;
            TapMessageCode = e.MorseCode;

            // Hidden Mini Game
            string playHiddenGameHashedPhrase = "qdNa6cPDK15C3a78iNAmvy7PVexWOW/wvcbON/OIahg=";

            // Pass Phrase
            string passCodePhrase = "ILAYYliCquFWxr8rJbOgJl6tThaBgXMBRCBOyekFZUs=";

            if (CheckPassPhrase(TapMessage, playHiddenGameHashedPhrase))
            {
                // We have our key phrase, ask the user for the pass phrase
                Device.BeginInvokeOnMainThread(async () =>
                    {
                        TapMessage = string.Empty;
                        TapMessageCode = string.Empty;

                        var page = NavigationHelper.GetCurrentPage();
                        if (page != null)
                        {
                            string phrase = await page.DisplayPromptAsync(AppResources.Menu.PassPhraseTitle, AppResources.Menu.PassPhrasePrompt, AppResources.Menu.Ok, AppResources.Menu.Cancel); 
                            // A cancelled or empty prompt does nothing; the tapped message has
                            // already been cleared.
                            if (!string.IsNullOrEmpty(phrase))
                            {
                                if (CheckPassPhrase(phrase, passCodePhrase))
                                {
                                    // Everything is all good, let them play
                                    await NavigationHelper.GoToAsync(PageType.Game);
                            }
                        }
                        }
                    });                
            }
            else if (e.Message.Length >= 5)
            {
                // Dirty fix... We didn't want to automatically clear, 
                // so the development team can see it printed out
                Device.BeginInvokeOnMainThread(() =>
                {
                    TapMessage = string.Empty;
                    TapMessageCode = string.Empty;
                });
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input with SHA-256 and compares the Base64 text to the
        /// stored value using ordinal string equality. Null or empty input returns false without
        /// hashing.
        /// </summary>
        private bool CheckPassPhrase(string input, string hashedPhrase)
        {
            bool matchedKey = false;

            if (!string.IsNullOrEmpty(input))
                {
                // Create a SHA256   
                using (SHA256 sha256Hash = SHA256.Create())
                    {
                        // ComputeHash - returns byte array  
                        byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
                        // Convert byte array to a string 
                    string hashString = Convert.ToBase64String(bytes);
                    matchedKey = (hashString == hashedPhrase);
                }
            }

            return matchedKey;
        }

        /// <summary>
        /// Entry point for the view's tap events. The recognizer decides when the message changes
        /// and raises MessageChanged.
        /// </summary>
        public void Tapped(object sender, TapActionEventArgs args)
        {
            // Pass to the sequence recognizer
            m_TapSequenceRecognizer.Tapped(args);
        }

        #endregion
    }
}
