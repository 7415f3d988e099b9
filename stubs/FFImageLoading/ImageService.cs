// Stands in for FFImageLoading's ImageService (Xamarin.FFImageLoading 2.4): the configuration the
// app gives at start and the load request for a URL.
using System;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading
{
    /// <summary>
    /// The image loader's one instance and its configuration.
    /// </summary>
    public class ImageService
    {
        static readonly Lazy<ImageService> instance = new Lazy<ImageService>(() => new ImageService());

        Configuration config;

        /// <summary>The one instance.</summary>
        public static ImageService Instance => instance.Value;

        /// <summary>The configuration in force; a default one until Initialize is called.</summary>
        public Configuration Config
        {
            get
            {
                if (config == null)
                    Initialize(new Configuration());

                return config;
            }
        }

        /// <summary>
        /// Takes the configuration in force; a missing HttpClient or download cache gets the default one.
        /// </summary>
        public void Initialize(Configuration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            if (configuration.HttpClient == null)
                configuration.HttpClient = new System.Net.Http.HttpClient();

            if (configuration.DownloadCache == null)
                configuration.DownloadCache = new Cache.DownloadCache();

            config = configuration;
        }

        /// <summary>
        /// A load request for the image at a URL, kept on disk for cacheDuration (the configuration's
        /// DiskCacheDuration when null).
        /// </summary>
        public TaskParameter LoadUrl(string url, TimeSpan? cacheDuration = null) => new TaskParameter(url, cacheDuration);
    }
}
