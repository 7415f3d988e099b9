/*
 * Decides from the stored RateAppData whether the rate prompt is due and shows it, with its three
 * buttons running RateAsync, RateAppHelper.MaybeRateLaterAsync or RateAppHelper.DontRateAsync.
 */
using System;
using System.Threading.Tasks;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;
using Simplicity.UI.XF.Popup;
using Simplicity.UI.XF.PromptTypes;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// The ask-to-rate prompt. It is shown once an order was completed or a favourite saved, until
    /// the user rates or declines; "maybe later" asks again after ShouldAskLaterTime (UTC).
    /// </summary>
    public static class RateApp
    {
        /// <summary>
        /// Async void, so callers cannot await it; every failure is caught and tracked below
        /// instead of being thrown.
        /// </summary>
        public static async void Check()
        {
            try
            {
                RateAppData data = await RateAppHelper.GetDataAsync();
                if (data == null || data.HaveRated || !(data.CompletedOrder || data.SavedFavourite))
                    return;
                // Once asked, only a pending "maybe later" lets the prompt come back.
                if (data.HaveAskedToRate && !data.ShouldAskLater)
                    return;
                if (data.ShouldAskLater && data.ShouldAskLaterTime > DateTime.UtcNow)
                    return;
                // An error delay holds the prompt back until AskAfterErrorTime has passed.
                if (data.ErrorDelayActive && data.AskAfterErrorTime > DateTime.UtcNow)
                    return;

                // Saved only on the first showing, and before the popup opens.
                if (data.FirstAskTime == null)
                {
                    data.FirstAskTime = DateTime.UtcNow;
                    await RateAppHelper.SaveDataAsync(data);
                }

                AnalyticsServiceHelper.TrackPopup(PromptType.Specific, SpecificPromptType.RateApp);
                var page = new OkMaybeCancelPopupPage(HomePage.ResourceManager.GetString("Popup_Title_RateApp"), HomePage.ResourceManager.GetString("Popup_Message_RateApp"),
                    HomePage.ResourceManager.GetString("Popup_Button_Ok_RateApp"), HomePage.ResourceManager.GetString("Popup_Button_Later_RateApp"),
                    HomePage.ResourceManager.GetString("Popup_Button_Cancel_RateApp"), RateAsync, RateAppHelper.MaybeRateLaterAsync, RateAppHelper.DontRateAsync);
                // Completes once a button has been pressed.
                await page.ShowDialogAsync();
            }
            catch (Exception ex)
            {
                AppCenterHelper.TrackException(ex, PageType.RateApp);
            }
        }

        private static async Task RateAsync()
        {
            await RateAppHelper.HaveRatedAsync();
            // With no IAppRating on the platform nothing opens; missing settings pass a null store
            // URL.
            DependencyService.Get<IAppRating>()?.RateApp(ApplicationModel.Instance.ApplicationSettings?.AppSettings?.VersionCompatibility?.AppStoreUrl);
        }
    }
}
