/*
 * Holds short query-string keys; ORDER_RSN has the same value as RedirectParameterKey.ORDER_RSN.
 */
namespace PriroTix.UI.Helpers
{
    public static class QueryKey
    {
        public const string REQUEST_RSN = "rr";
        public const string ORDER_RSN = "rsn";
    }
}
