/*
 * Runs one-time app startup work when the splash screen signals through MessagingCenter.
 * InitListener must be called first to subscribe; the first SPLASH_SCREEN_STARTED message then
 * sets up the image loader, loads Home page settings and reads the device id.
 */
using FFImageLoading;
using FFImageLoading.Config;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using System.Net.Http;
using Xamarin.Forms;

namespace PriroTix.Helpers
{
    public static class BackgroundListener
    {
        static bool m_Processing = false;
        static bool m_Initialized = false;
        public static void InitListener()
        {
            // Guards the subscription, so calling InitListener again adds no second handler.
            if (!m_Initialized)
            {
                m_Initialized = true;
                m_Processing = false;
                MessagingCenter.Subscribe<UI.Models.MessageCenterData>(MessagingHelper.MsgObj, "SPLASH_SCREEN_STARTED", async (sender) =>
                {
                    if (!m_Processing)
                    {
                        // This flag is never cleared, so later splash messages do nothing and
                        // startup runs once per process.
                        m_Processing = true;
                        InitializeApplication();
                    }
                });
            }
        }

        async static private void InitializeApplication()
        {
            Configuration imageConfig = new Configuration()
            {
                HttpClient = new HttpClient(new PeltebexImageHttpClientHandler()),
                ClearMemoryCacheOnOutOfMemory = true,
                DiskCacheDuration = System.TimeSpan.FromDays(180),
                FadeAnimationEnabled = false
            };
            ImageService.Instance.Initialize(imageConfig);
            AppSettingsHelper.LoadNornenorAppSettings(PageType.Home);
            DeviceCacheHelper.GetDeviceId_NonAsync();
        }
    }
}
