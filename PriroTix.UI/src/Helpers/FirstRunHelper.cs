/*
 * Records when the app first ran. CheckFirstRun reads a FirstRunData under a fixed cache key and,
 * if no dated entry is stored, saves the current UTC time; later runs keep that original date
 * until ClearCacheAsync removes it.
 */
using System;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
	public class FirstRunData
	{
		public DateTime? Date { get; set; }
	}

	public static class FirstRunHelper
	{
		const string KEY = "FIRST-RUN-KEY";

		/// <summary>
		/// Because this method is async void, callers cannot await it, so the date may not be saved
		/// yet when the call returns.
		/// </summary>
		public static async void CheckFirstRun()
		{
			FirstRunData currentData = await GetDataAsync();

			if (currentData == null || !currentData.Date.HasValue)
			{
				currentData = new FirstRunData()
				{
					Date = DateTime.UtcNow
				};
				await SaveDataAsync(currentData);
			}
		}

		public static async Task<FirstRunData> GetDataAsync()
		{
			return await Helpers.CacheHelper.GetDataAsync<FirstRunData>(KEY);
		}

		public static async Task SaveDataAsync(FirstRunData data)
		{
			await Helpers.CacheHelper.SaveDataAsync(KEY, data);
		}

		public static async Task ClearCacheAsync()
		{
			await Helpers.CacheHelper.ClearCacheAsync(KEY);
		}
	}
}
