/*
 * Keeps the delivery location in two tiers: ApplicationModel holds the in-memory copy, and
 * CacheHelper persists a DeliveryLocationCache under one fixed key. Reads check memory first and
 * fall back to storage, copying what they find into ApplicationModel. Writes update memory before
 * persisting. ApplicationModel.IsDelivery is set to whether a delivery location exists each time
 * these methods load, save or clear one. Async and blocking variants of the reads share this flow.
 */
using Simplicity.UI.XF.Helpers;
using System.Threading.Tasks;
using PriroTix.UI.Models;

namespace PriroTix.UI.Helpers
{
    public static class DeliveryLocationCacheHelper
    {
        const string KEY = "DELIVERY-LOCATION-CACHE-KEY";

        public static async Task<DeliveryLocationCache> GetDataAsync()
        {
            DeliveryLocationCache retVal;

            // A memory hit returns without touching storage. A storage miss puts null in memory,
            // so the next call reads storage again.
            if (ApplicationModel.Instance.DeliveryLocationCache != null)
            {
                retVal = ApplicationModel.Instance.DeliveryLocationCache;
            }
            else
            {
                retVal = await CacheHelper.GetDataAsync<DeliveryLocationCache>(KEY);
                ApplicationModel.Instance.DeliveryLocationCache = retVal;

                if (retVal != null)
                {
                    // Only a found record updates DeliveryLocation and IsDelivery; on a miss both
                    // keep their prior values.
                    ApplicationModel.Instance.DeliveryLocation = retVal.DeliveryLocation;
                    ApplicationModel.Instance.IsDelivery = retVal.DeliveryLocation != null;
                }
            }

            return retVal;
        }

        public static DeliveryLocationCache GetData()
        {
            DeliveryLocationCache retVal;

            if (ApplicationModel.Instance.DeliveryLocationCache != null)
            {
                retVal = ApplicationModel.Instance.DeliveryLocationCache;
            }
            else
            {
                retVal = CacheHelper.GetData<DeliveryLocationCache>(KEY);
                ApplicationModel.Instance.DeliveryLocationCache = retVal;

                if (retVal != null)
                {
                    ApplicationModel.Instance.DeliveryLocation = retVal.DeliveryLocation;
                    ApplicationModel.Instance.IsDelivery = retVal.DeliveryLocation != null;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Memory is updated only for non-null data, but CacheHelper is called in either case, with
        /// null passed straight through.
        /// </summary>
        public static async Task SaveDataAsync(DeliveryLocationCache data)
        {
            if (data != null)
            {
                ApplicationModel.Instance.DeliveryLocationCache = data;
                ApplicationModel.Instance.DeliveryLocation = data.DeliveryLocation;
                ApplicationModel.Instance.IsDelivery = data.DeliveryLocation != null;
            }

            await CacheHelper.SaveDataAsync<DeliveryLocationCache>(KEY, data);
        }

        /// <summary>
        /// Removes the whole record from memory and from storage, whereas
        /// ClearDeliveryLocationAsync keeps the record and nulls only its location.
        /// </summary>
        public static async Task ClearCacheAsync()
        {
            ApplicationModel.Instance.DeliveryLocationCache = null;
            ApplicationModel.Instance.DeliveryLocation = null;
            ApplicationModel.Instance.IsDelivery = false;

            await CacheHelper.ClearCacheAsync(KEY);
        }

        /// <summary>
        /// The memory location is the fast path. Otherwise the record is loaded through
        /// GetDataAsync and DeliveryLocation and IsDelivery are re-synced, becoming null and false
        /// when nothing is stored.
        /// </summary>
        public static async Task<LocationData> GetDeliveryLocationAsync()
        {
            LocationData retVal = null;

            if (ApplicationModel.Instance.DeliveryLocation != null)
            {
                ApplicationModel.Instance.IsDelivery = true;
                retVal = ApplicationModel.Instance.DeliveryLocation;
            }
            else
            {
                DeliveryLocationCache DeliveryLocationCache = await GetDataAsync();
                if (DeliveryLocationCache?.DeliveryLocation != null)
                {
                    retVal = DeliveryLocationCache.DeliveryLocation;
                }

                ApplicationModel.Instance.IsDelivery = DeliveryLocationCache?.DeliveryLocation != null;
                ApplicationModel.Instance.DeliveryLocation = retVal;
            }
            return retVal;

        }

        /// <summary>
        /// Blocking counterpart of GetDeliveryLocationAsync; unlike it, the memory-hit path leaves
        /// IsDelivery unchanged.
        /// </summary>
        public static LocationData GetDeliveryLocation()
        {
            LocationData retVal = null;

            if (ApplicationModel.Instance.DeliveryLocation != null)
            {
                retVal = ApplicationModel.Instance.DeliveryLocation;
            }
            else
            {
                DeliveryLocationCache DeliveryLocationCache = GetData();
                if (DeliveryLocationCache?.DeliveryLocation != null)
                {
                    retVal = DeliveryLocationCache.DeliveryLocation;
                }

                ApplicationModel.Instance.IsDelivery = DeliveryLocationCache?.DeliveryLocation != null;
                ApplicationModel.Instance.DeliveryLocation = retVal;
            }
            return retVal;

        }

        public static async Task ClearDeliveryLocationAsync()
        {
            // Memory is cleared first, so readers see no location even if loading or saving the
            // record then fails. The stored record is then rewritten with a null location.
            ApplicationModel.Instance.DeliveryLocation = null;
            ApplicationModel.Instance.IsDelivery = false;

            DeliveryLocationCache deliveryLocationCache = await GetDataAsync();
            if (deliveryLocationCache != null)
            {
                deliveryLocationCache.DeliveryLocation = null;
                await SaveDataAsync(deliveryLocationCache);
            }
        }
    }
}
