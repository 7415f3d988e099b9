/*
 * Keeps the user's future orders as one list under a single cache key. Each read through
 * GetDataAsync also drops orders whose time has already passed and writes the pruned list back.
 * Adding, finding the next order and removing all load the list this way, change it, then save the
 * whole list again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace PriroTix.UI.Helpers
{
	// Class used to store and retrieve the future orders of the logged in user.
	public class FutureOrdersCacheHelper
	{
		const string KEY = "FUTURE-ORDERS-CACHE-KEY";

		private static bool m_DebugFutureOrders = true;

		/// <summary>
		/// Exceptions are caught and ignored, so if loading throws, the method returns whatever was
		/// assigned so far, which may be null.
		/// </summary>
		public static async Task<List<FutureOrderData>> GetDataAsync()
		{
			List<FutureOrderData> futureOrderData = null;

			try
			{
				futureOrderData = await Helpers.CacheHelper.GetDataAsync<List<FutureOrderData>>(KEY);

				if (futureOrderData == null)
					futureOrderData = new List<FutureOrderData>();

				if (futureOrderData.Any())
				{
					// delete all orders where the pickup/delivery time has already passed
					var oldData = futureOrderData.Where(x => x.PickupOrDeliveryTime < DateTime.Now.ToUniversalTime()).ToList();

					if (oldData.Any())
					{
						for (int i = 0; i < oldData.Count(); i++)
						{
							futureOrderData.Remove(oldData[i]);
						}

						// The save is started but not awaited, so the pruned list is returned
						// before the write finishes.
						SaveDataAsync(futureOrderData);
					}
				}
			}
			catch (Exception e)
			{
            }

			return futureOrderData;
		}

		public static async Task SaveDataAsync(List<FutureOrderData> data)
		{
			try
			{
				await Helpers.CacheHelper.SaveDataAsync(KEY, data);
			}
			catch (Exception e)
			{
            }
		}

		public static async Task ClearCacheAsync()
		{
			await Helpers.CacheHelper.ClearCacheAsync(KEY);
		}

		public static void ClearCache()
        {
			Helpers.CacheHelper.ClearCache(KEY);
        }
				
		public static async Task AddFutureOrderAsync(FutureOrderData futureOrder)
		{
			List<FutureOrderData> orders = await GetDataAsync();

			orders.Add(futureOrder);
			await SaveDataAsync(orders);
		}
		
		public static async Task<FutureOrderData> GetNextOrderAsync()
		{
			FutureOrderData result = null;

			var futureOrders = await GetDataAsync();
			// Past orders were just pruned, so keeping orders whose local date is today or earlier
			// leaves the orders still due today; sorting puts the earliest first, and the result
			// is null if there are none.
			var ordersForToday = futureOrders?.Where(x => x.PickupOrDeliveryTime.ToLocalTime().Date <= DateTime.Now.Date).OrderBy(x => x.PickupOrDeliveryTime);

			if (ordersForToday != null)
			{
				// Return the order with the oldest date
				result = ordersForToday.FirstOrDefault();
			}

			return result;
		}

		public static async Task RemoveInvalidOrder(string orderRsn)
		{
			var orders = await GetDataAsync();
			// Only the first order with a matching OrderRsn is removed, and the list is saved only
			// when such an order was found.
			var invalidOrder = orders?.FirstOrDefault(x => x.OrderRsn == orderRsn);

			if (invalidOrder != null)
			{
				orders.Remove(invalidOrder);
				await SaveDataAsync(orders);
			}
		}
	}
}
