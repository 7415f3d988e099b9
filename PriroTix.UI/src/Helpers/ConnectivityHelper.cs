/*
 * Watches network access through Xamarin.Essentials Connectivity and shows a connection-error
 * popup when internet access is gone. Creating an instance schedules a delayed one-time check and
 * subscribes to ConnectivityChanged. Disable and Enable remove and re-add that handler, and
 * m_Enabled guards both so the handler is never attached twice. When access is lost, the popup is
 * throttled by a static timestamp that all instances share. When access returns,
 * "INTERNET_CONNECTION_ACTIVE" is sent through MessagingCenter.
 */
using Xamarin.Essentials;
using System.Threading.Tasks;
using PriroTix.UI.Core;
using static PriroTix.UI.Core.Config;
using PriroTix.UI.Models;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public class ConnectivityHelper
    {
        /// <summary>
        /// Because this is static, one throttle covers every instance. It stays null until the
        /// change handler shows its first popup; CheckConnection never sets it.
        /// </summary>
        private static System.DateTime? LastConnectivityChangedPopupShown = null;
        private bool m_Enabled { get; set; }
        public ConnectivityHelper()
        {
            // CheckConnection is async void, so the constructor returns before the delay is over.
            CheckConnection();
            m_Enabled = true;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        /// <summary>
        /// Waits delay milliseconds, 2000 by default, then shows the popup if there is no access.
        /// This path ignores the throttle.
        /// </summary>
        public async void CheckConnection(int delay = 2000)
        {
            await Task.Delay(delay);
            if (NoInternetAccess)
            {
                await PopupMessage.ConnectionError();
            }
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as access, so local-only or constrained connections
        /// count as none.
        /// </summary>
        public bool HasInternetAccess { get => Connectivity.NetworkAccess == NetworkAccess.Internet; }

        public bool NoInternetAccess { get => !HasInternetAccess; }

        private async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (m_Enabled)
            {
                if (NoInternetAccess)
                {
                    if (LastConnectivityChangedPopupShown.HasValue)
                    {
                        var timeSinceLastShow = System.DateTime.Now - LastConnectivityChangedPopupShown.Value;
                        double minutes = timeSinceLastShow.TotalMinutes;
                        // For example, with a limit of 5 a popup shown 3 minutes ago suppresses
                        // this one, while one shown 6 minutes ago lets it through.
                        if (minutes >= AppSettings.NoInternetDisplayLimitMinutes)
                        {
                            await PopupMessage.ConnectionError();
                            LastConnectivityChangedPopupShown = System.DateTime.Now;
                        }
                    }
                    else
                    {
                        await PopupMessage.ConnectionError();
                        LastConnectivityChangedPopupShown = System.DateTime.Now;
                    }
                }
                else
                {
                    MessagingCenter.Send<Models.MessageCenterData>(MessagingHelper.MsgObj, "INTERNET_CONNECTION_ACTIVE"); 
                }
            }
        }

        public void Disable()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            }
        }

        public void Enable()
        {
            if (!m_Enabled)
            {
                m_Enabled = true;
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
        }
    }
}
