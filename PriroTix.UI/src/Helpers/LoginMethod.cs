/*
 * Lists login methods; Email is the only one, so it is also the default.
 */
namespace PriroTix.UI.Helpers
{
    public enum LoginMethod
    {
        Email,
    }
}
