/*
 * Reads, writes and clears the SwipePopupCache through CacheHelper, always under one fixed cache
 * key.
 */
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
	public class SwipePopupCacheHelper
	{
		private const string KEY = "SWIPE-POPUP-CACHE-KEY";

		public static async Task<SwipePopupCache> GetDataAsync()
		{
			return await CacheHelper.GetDataAsync<SwipePopupCache>(KEY);
		}

		/// <summary>
		/// Being async void, the save cannot be awaited, so a read made straight afterwards may run
		/// before the write finishes.
		/// </summary>
		public static async void SaveDataAsync(SwipePopupCache data)
		{
			await CacheHelper.SaveDataAsync<SwipePopupCache>(KEY, data);
		}

		public static async void ClearCacheAsync()
		{
			await CacheHelper.ClearCacheAsync(KEY);
		}
	}
}
