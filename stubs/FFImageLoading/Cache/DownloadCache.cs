// Stands in for FFImageLoading.Cache's IDownloadCache, DownloadCache and CacheStream
// (Xamarin.FFImageLoading 2.4): a download through the configured HttpClient into a disk cache whose
// entries expire after the request's cache duration or the configuration's DiskCacheDuration.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Config;
using FFImageLoading.Work;

namespace FFImageLoading.Cache
{
    /// <summary>
    /// Fetches an image, from the disk cache while it is valid, else from the network.
    /// </summary>
    public interface IDownloadCache
    {
        Task<CacheStream> DownloadAndCacheIfNeededAsync(string url, TaskParameter parameters, Configuration configuration, CancellationToken token);
    }

    /// <summary>
    /// The disk cache: one file per URL, named by the URL's MD5, valid for the cache duration from
    /// its download.
    /// </summary>
    public class DownloadCache : IDownloadCache
    {
        public async Task<CacheStream> DownloadAndCacheIfNeededAsync(string url, TaskParameter parameters, Configuration configuration, CancellationToken token)
        {
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentNullException(nameof(url));

            var duration = parameters?.CacheDuration ?? configuration.DiskCacheDuration;
            var filePath = Path.Combine(configuration.DiskCachePath, Md5(url));

            if (File.Exists(filePath) && File.GetLastWriteTimeUtc(filePath) + duration > DateTime.UtcNow)
                return new CacheStream(File.OpenRead(filePath), true, filePath);

            using (var response = await configuration.HttpClient.GetAsync(url, token).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                token.ThrowIfCancellationRequested();

                Directory.CreateDirectory(configuration.DiskCachePath);
                var tempPath = filePath + ".tmp";
                File.WriteAllBytes(tempPath, data);
                if (File.Exists(filePath))
                    File.Delete(filePath);
                File.Move(tempPath, filePath);

                return new CacheStream(new MemoryStream(data), false, filePath);
            }
        }

        static string Md5(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }

    /// <summary>
    /// A fetched image's data and whether it came from the disk cache.
    /// </summary>
    public class CacheStream
    {
        public CacheStream(Stream stream, bool retrievedFromDiskCache, string filePath)
        {
            ImageStream = stream;
            RetrievedFromDiskCache = retrievedFromDiskCache;
            FilePath = filePath;
        }

        public Stream ImageStream { get; private set; }

        public bool RetrievedFromDiskCache { get; private set; }

        public string FilePath { get; private set; }
    }
}
