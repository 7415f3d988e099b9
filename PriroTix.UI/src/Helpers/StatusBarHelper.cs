/*
 * Resolves the platform's IStatusBarHelper through DependencyService on first use and keeps it in
 * a static field, then forwards status bar text colour changes to it. SetTextColor does nothing
 * when no implementation is registered.
 */
using Simplicity.UI.XF.IDependencies;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public partial class StatusBarHelper
    {
        private static IStatusBarHelper m_Instance;

        public static IStatusBarHelper Instance
        {
            get
            {
                // A null result is not cached, so the lookup runs again on every access until an
                // implementation is found.
                if (m_Instance == null)
                {
                    m_Instance = DependencyService.Get<IStatusBarHelper>();
                }

                return m_Instance;
            }
        }

        public static void SetTextColor(Simplicity.UI.XF.UITheme theme)
        {
            Instance?.SetTextColor(theme);
        }
    }
}
