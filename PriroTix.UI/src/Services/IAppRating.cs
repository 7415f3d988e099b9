/*
 * Asks the platform to rate the app, given its store URL.
 */
namespace PriroTix.UI.Services
{
    public interface IAppRating
    {
        void RateApp(string storeUrl);
    }
}
