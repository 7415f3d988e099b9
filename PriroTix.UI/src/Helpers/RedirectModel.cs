/*
 * Declares a page type that adds nothing to DeepLinkPage, plus regexes that recognise app redirect
 * paths.
 */
using Xamarin.Forms;
using PriroTix.AppResources;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Helpers;
using PriroTix.UI.Core;
using Simplicity.UI.XF.IDependencies;
using System.Text.RegularExpressions;

namespace PriroTix.UI.Helpers
{
    public class RedirectModel : DeepLinkPage
    {
        public RedirectModel()
        {
        }
    }

    public static class RedirectParameterFilter
    {
        /// <summary>
        /// Each pattern is unanchored at the start and captures everything after its prefix up to
        /// the end, so "/order/summary-app/abc" gives "abc" in group 1.
        /// </summary>
        public static Regex OrderConfirmation = new Regex(@"/order/confirmation-app/(.*)$");
        public static Regex CartSummary = new Regex(@"/order/summary-app/(.*)$");
        public static Regex CustomError = new Regex(@"/order/error-app/(.*)$");
    }
}
