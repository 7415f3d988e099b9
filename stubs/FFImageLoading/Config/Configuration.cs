// Stands in for FFImageLoading.Config.Configuration (Xamarin.FFImageLoading 2.4): the properties the
// app sets, and the download cache and its folder.
using System;
using System.IO;
using System.Net.Http;
using FFImageLoading.Cache;

namespace FFImageLoading.Config
{
    /// <summary>
    /// How images are fetched and kept.
    /// </summary>
    public class Configuration
    {
        public Configuration()
        {
            // On the phone the disk cache lives in the app's cache folder; here it is under the
            // folder named by PRIROTIX_STATE_DIR (default: PriroTix under the temp folder).
            var folder = Environment.GetEnvironmentVariable("PRIROTIX_STATE_DIR");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Path.GetTempPath(), "PriroTix");

            DiskCachePath = Path.Combine(folder, "FFSimpleDiskCache");
            DiskCacheDuration = TimeSpan.FromDays(30);
            FadeAnimationEnabled = true;
        }

        /// <summary>The client images are downloaded with.</summary>
        public HttpClient HttpClient { get; set; }

        /// <summary>Whether the memory cache is emptied when memory runs out.</summary>
        public bool ClearMemoryCacheOnOutOfMemory { get; set; }

        /// <summary>How long a downloaded image stays valid on disk.</summary>
        public TimeSpan DiskCacheDuration { get; set; }

        /// <summary>Whether images fade in when shown.</summary>
        public bool FadeAnimationEnabled { get; set; }

        /// <summary>The folder downloaded images are kept in.</summary>
        public string DiskCachePath { get; set; }

        /// <summary>Downloads images and keeps them on disk.</summary>
        public IDownloadCache DownloadCache { get; set; }
    }
}
