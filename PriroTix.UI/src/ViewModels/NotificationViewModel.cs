/*
 * Sets a greeting once, at construction: signed-in users get the authenticated format with their
 * first name inserted, and others get the unauthenticated text. Nothing in this class recomputes
 * it afterwards.
 */
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.ViewModels
{
    public class NotificationViewModel : BaseViewModel
    {
        private string m_Greeting;

        public NotificationViewModel()
        {
            Greeting = IsLoggedIn() ? string.Format(NotificationPage.GreetingAuthenticated, GetUsersFirstname()) : NotificationPage.GreetingUnAuthenticated;
        }

        public string Greeting
        {
            get
            {
                return m_Greeting;
            }
            set
            {
                m_Greeting = value;
                OnPropertyChanged(nameof(Greeting));
            }
        }
    }
}
