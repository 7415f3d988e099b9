/*
 * Supplies the values a version-check screen binds to for showing the stored card number. The
 * constructor calls LoadData once, which reads ApplicationModel.Instance.AppState. It fills
 * NornenorNumber, NornenorUsageMessage and ShowNornenor only when both ProfileID and CardNumber
 * are non-empty; otherwise all three keep their defaults of null, null and false. Each setter
 * raises PropertyChanged only when the value actually changes.
 */
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Models;

namespace PriroTix.UI.ViewModels
{
    public class VersionCheckViewModel : BaseViewModel
    {
        string m_NornenorNumber;
        /// <summary>
        /// Stays false unless LoadData finds both values, so anything bound to it stays hidden by
        /// default.
        /// </summary>
        bool m_ShowNornenor;
        string m_NornenorUsageMessage;
        public VersionCheckViewModel()
        {
            LoadData();
        }
        
        public string NornenorNumber
        {
            get
            {
                return m_NornenorNumber;
            }
            set
            {
                // Assigning the current value again raises no notification.
                if(value != m_NornenorNumber)
                {
                    m_NornenorNumber = value;
                    OnPropertyChanged(nameof(NornenorNumber));
                }
            }
        }

        public string NornenorUsageMessage
        {
            get
            {
                return m_NornenorUsageMessage;
            }
            set
            {
                if (value != m_NornenorUsageMessage)
                {
                    m_NornenorUsageMessage = value;
                    OnPropertyChanged(nameof(NornenorUsageMessage));
                }
            }
        }

        public bool ShowNornenor
        {
            get
            {
                return m_ShowNornenor;
            }
            set
            {
                if(value != m_ShowNornenor)
                {
                    m_ShowNornenor = value;
                    OnPropertyChanged(nameof(ShowNornenor));
                }
            }
        }

        void LoadData()
        {
            // The null-conditional operator covers a null AppState, and both checks must pass; for
            // example, a profile ID with an empty card number leaves every property unset.
            if (!string.IsNullOrEmpty(ApplicationModel.Instance.AppState?.ProfileID) &&
                !string.IsNullOrEmpty(ApplicationModel.Instance.AppState?.CardNumber))
            {
                NornenorNumber = ApplicationModel.Instance.AppState.CardNumber;
                // The message comes from the VersionCheck resources, and ShowNornenor is set last,
                // after both texts are in place.
                NornenorUsageMessage = VersionCheck.UpdateAvailable_Mandatory_NornenorUsageMessage;
                ShowNornenor = true;
            }
        }
    }
}
