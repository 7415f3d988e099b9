using Xamarin.Forms;

namespace Simplicity.UI.XF
{
    /// <summary>
    /// The library's navigation page: the root of an app's page stack.
    /// </summary>
    public class NavigationPage : Xamarin.Forms.NavigationPage
    {
        public NavigationPage(Page root) : base(root)
        {
        }
    }
}
