/*
 * Holds regular expressions that match app link paths under "/ul/" and capture their trailing
 * segments as parameters.
 */
using System.Text.RegularExpressions;

namespace PriroTix.UI.Helpers
{
    public static class AppLinkParameterFilter
    {
        public static Regex ResetPassword = new Regex(@"/ul/reset-password/(.*)$");
        public static Regex UnSubscribe = new Regex(@"/ul/unsubscribe/(.*?)/(.*?)$");
        public static Regex OrderConfirmation = new Regex(@"/ul/order/confirmation/(.*)$");

    }
}
