namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Parameter names read from payment redirect URLs; they must match what the server sends.
    /// </summary>
    public static class RedirectParameterKey
    {
        /// <summary>
        /// Order rsn parameter key
        /// </summary>
        public const string ORDER_RSN = "rsn";

        /// <summary>
        /// Order payment status parameter key
        /// </summary>
        public const string ORDER_PAYMENT_STATUS = "paymentstatus";

        /// <summary>
        /// Order status parameter key
        /// </summary>
        public const string ORDER_STATUS = "orderstatus";

        /// <summary>
        /// Order detail error parameter key
        /// </summary>
        public const string ORDER_DETAIL_ERROR = "detailerror";
    }
}
