namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// The device data kept in the cache under one key.
    /// </summary>
    public class DeviceData
    {
        /// <summary>
        /// Current device identifier
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Last registered device Id
        /// </summary>
        public string LastRegisteredId { get; set; }

        /// <summary>
        /// Last pushtoken that was registered
        /// </summary>
        public string PushToken { get; set; }
    }
}
