/*
 * Persists one DeviceData record under a fixed key and makes sure it carries an id. Reads create
 * and save a new record when none exists, and fill in a missing Id on an existing one. Every
 * public getter goes through these reads, so asking for any field can trigger that first save.
 */
using System;
using System.Threading.Tasks;

namespace PriroTix.UI.Helpers
{
    public static class DeviceCacheHelper
    {
        const string KEY = "DEVICE-DATA";

        public static async Task<DeviceData> GetDataAsync()
        {
            DeviceData deviceData = await CacheHelper.GetDataAsync<DeviceData>(KEY);

            if (deviceData == null)
            {
                // Guid "N" format is 32 hex digits with no hyphens.
                deviceData = new DeviceData { Id = Guid.NewGuid().ToString("N") };

                await SaveDataAsync(deviceData);                
            }
            else
            {
                // Force regeneration of deviceId if the deviceData has been previously saved but without the Id property
                if (string.IsNullOrEmpty(deviceData?.Id))
                {
                    deviceData.Id = Guid.NewGuid().ToString("N");
                    await SaveDataAsync(deviceData);
                }
            }

            return deviceData;
        }

        /// <summary>
        /// Blocking read. The save it may need is started without being awaited, so a new id is
        /// returned before it is known to be stored.
        /// </summary>
        public static DeviceData GetData()
        {
            DeviceData device = CacheHelper.GetData<DeviceData>(KEY);

            if (device == null)
            {
                device = new DeviceData { Id = Guid.NewGuid().ToString("N") };

                SaveDataAsync(device);
            }
            else
            {
                // Force regeneration of deviceId if the deviceData has been previously saved but without the Id property
                if (string.IsNullOrEmpty(device?.Id))
                {
                    device.Id = Guid.NewGuid().ToString("N");
                    SaveDataAsync(device);
                }
            }

            return device;
        }

        public static async Task SaveDataAsync(DeviceData data)
        {
            await CacheHelper.SaveDataAsync<DeviceData>(KEY, data);
        }

        public static async Task ClearCacheAsync()
        {
            await CacheHelper.ClearCacheAsync(KEY);
        }

        public static async Task<string> GetDeviceIdAsync()
        {
            DeviceData deviceData = await DeviceCacheHelper.GetDataAsync();
            return deviceData.Id;
        }

        public static string GetDeviceId_NonAsync()
        {
            DeviceData deviceData =  DeviceCacheHelper.GetData();
            return deviceData.Id;
        }

        public static async Task<string> GetLastRegisteredId()
        {
            DeviceData deviceData = await DeviceCacheHelper.GetDataAsync();
            return deviceData.LastRegisteredId;
        }

        public static async Task<string> GetPushToken()
        {
            DeviceData deviceData = await DeviceCacheHelper.GetDataAsync();
            return deviceData.PushToken;
        }

        /// <summary>
        /// Forgets the push registration by emptying LastRegisteredId and PushToken while keeping
        /// the device Id. Because it is async void, callers cannot await its completion.
        /// </summary>
        public static async void ClearPushDevice()
        {
            DeviceData device = await GetDataAsync();
            device.LastRegisteredId = string.Empty;
            device.PushToken = string.Empty;
            await DeviceCacheHelper.SaveDataAsync(device);
        }
    }
}
