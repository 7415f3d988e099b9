/*
 * Chooses between two analytics providers, App Center and Firebase.
 */
namespace PriroTix.UI.Core
{
    public enum AnalyticsProvider
    {
        AppCenter,
        Firebase,
    }
}
