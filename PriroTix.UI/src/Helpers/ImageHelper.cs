/*
 * Downloads an image over HTTP into memory, either as raw bytes or wrapped as a Xamarin.Forms
 * ImageSource.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using PriroTix.UI.Services;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public class ImageHelper
    {
        /// <summary>
        /// Returns the response body only for status 200. Any other status, a timeout or any other
        /// exception gives null, so callers must treat null as no image.
        /// </summary>
        public static async Task<byte[]> DownloadImageAsync(string imageUrl)
        {
            RequestService requestService = new RequestService();
            using (HttpClient httpClient = RequestService.CreateHttpClient())
            {
                try
                {

                    httpClient.Timeout = TimeSpan.FromSeconds(15); // Timeout converted to seconds to solve Android issue

                    using (HttpResponseMessage httpResponse = await httpClient.GetAsync(imageUrl))
                    {
                        if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            return await httpResponse.Content.ReadAsByteArrayAsync();
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
        }

        public static async Task<ImageSource> DownloadImageSourceAsync(string imageUrl)
        {
            byte[] fileBytes = await DownloadImageAsync(imageUrl);

            // The factory builds a new MemoryStream over the same byte array each time it is
            // called, so the image can be read more than once.
            return ImageSource.FromStream(() => new System.IO.MemoryStream(fileBytes));
        }
    }
}
