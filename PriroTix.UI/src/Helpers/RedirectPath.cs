namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Web paths the checkout flow redirects through; the -app variants are the in-app forms of the
    /// same steps.
    /// </summary>
    public static class RedirectPath
    {
        /// <summary>
        /// Path for order confirmation
        /// </summary>
        public const string ORDER_CONFIRMATION = "/order/confirmation-app";

        /// <summary>
        /// Path for egift order confirmation
        /// </summary>
        public const string ORDER_CONFIRMATION_EGIFT = "/order/confirmation-egift-app";

        /// <summary>
        /// Path for confirm a new order (will attempt to complete if payment code provided)
        /// </summary>
        public const string ORDER_CONFIRM = "/order/confirm";

        /// <summary>
        /// Path for confirm a new order (will attempt to complete if payment code provided) in-app
        /// </summary>
        public const string ORDER_CONFIRM_APP = "/order/confirm-app";

        /// <summary>
        /// Path for guest checkout process
        /// </summary>
        public const string ORDER_GUEST_CHECKOUT = "/order/guest-checkout";

        /// <summary>
        /// Path for guest checkout process in-app
        /// </summary>
        public const string ORDER_GUEST_CHECKOUT_APP = "/order/guest-checkout-app";

        /// <summary>
        /// Path for cart summary (during checkout)
        /// </summary>
        public const string CART_SUMMARY = "/order/summary-app";

        /// <summary>
        /// Path for custom error page
        /// </summary>
        public const string CUSTOM_ERROR = "/order/error-app";

        /// <summary>
        /// Path for topup home page
        /// </summary>
        public const string TOPUP = "/top-up";
    }
}
