namespace PriroTix.UI.Helpers
{
    public static class AppLinkPath
    {
        /// <summary>
        /// Using forward slash with short path to avoid separator issue below iOS 14 (found in iOS 13.2 and below).
        /// Using custom URI scheme for app link. Format: <custom_scheme_name>://<url_path><query_string>
        /// </summary>

        public const string RESET_PASSWORD = "/ul/reset-password";
        public const string UNSUBSCRIBE = "/ul/unsubscribe";
        public const string ORDER_CONFIRMATION = "/ul/order/confirmation";
        public const string ORDER_DELIVERY_TRACKING = "/ul/order/delivery/tracking";
        public const string HOME = "/ul/page/home";
        public const string ORDER_LANDING = "/ul/page/order";
        public const string SELECT_RESTAURANT = "/ul/page/restaurant";
        public const string MORE = "/ul/page/more";

        /// <summary>
        /// Game token link, kept under its own prefix apart from the /ul paths.
        /// </summary>
        public const string SAS_ADDTOKEN = "/sas/gt";
    }
}
