// Stands in for FFImageLoading.Work.TaskParameter (Xamarin.FFImageLoading 2.4): what to load and for
// how long to keep it.
using System;

namespace FFImageLoading.Work
{
    /// <summary>
    /// A load request.
    /// </summary>
    public class TaskParameter
    {
        internal TaskParameter(string path, TimeSpan? cacheDuration)
        {
            Path = path;
            CacheDuration = cacheDuration;
        }

        /// <summary>The URL to load.</summary>
        public string Path { get; private set; }

        /// <summary>How long the image stays on disk; null for the configuration's DiskCacheDuration.</summary>
        public TimeSpan? CacheDuration { get; private set; }
    }
}
