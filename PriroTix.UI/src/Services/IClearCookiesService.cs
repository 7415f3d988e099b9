/*
 * Exposes a single call that clears all cookies.
 */
namespace PriroTix.UI.Services
{
    public interface IClearCookiesService
    {
        void ClearAllCookies();
    }
}
