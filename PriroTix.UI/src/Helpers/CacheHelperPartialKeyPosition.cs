/*
 * Says where a partial key must occur in a cache key: anywhere, at the start or at the end.
 */
namespace PriroTix.UI.Helpers
{
    public enum CacheHelperPartialKeyPosition
    {
        Contains,
        StartsWith,
        EndsWith
    }
}
