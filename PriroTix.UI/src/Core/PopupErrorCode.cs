namespace PriroTix.UI.Core
{
    /// <summary>
    /// Short codes telling which source an error popup came from.
    /// </summary>
    public class PopupErrorCode
    {
        /// <summary>
        /// Client-side Unhandled Exception
        /// </summary>
        public const string UNHANDLED_EXCEPTION = "UE";

        /// <summary>
        /// Server Return Code
        /// </summary>
        public const string RETURN_CODE = "RC";
    }
}
