/*
 * Exposes the app version and device details (model, manufacturer, name, OS version, platform,
 * idiom and device type) through instance getters. The values live in static fields shared by
 * every instance. The first getter to find the flag unset runs Initialize, which reads each value
 * once from Xamarin.Essentials or Xamarin.Forms and caches it. Later reads return the cached
 * strings. Each read has its own try/catch, so one failing value becomes an empty string without
 * affecting the others.
 */
namespace PriroTix.UI.Models
{
    using PriroTix.UI.Core;
    using Xamarin.Essentials;

    /// <summary>
    /// Device info model.
    /// </summary>
    public class DeviceInfoModel
    {
        /// <summary>
        /// This flag is set in the finally block, so loading is attempted only once even if reads
        /// fail, and values are never refreshed afterwards.
        /// </summary>
        private static bool m_IsInitialized;
        private static string? m_ApplicationVersionString;
        private static string? m_Model;
        private static string? m_Manufacturer;
        private static string? m_Name;
        private static string? m_VersionString;
        private static string? m_Platform;
        private static string? m_Idiom;
        private static string? m_DeviceType;

        private static void Initialize()
        {
            try
            {
                try
                {
                    // Combines version and build; for example, version 2.1 with build 45 gives
                    // "2.1 (45)".
                    m_ApplicationVersionString = $"{AppInfo.VersionString} ({AppInfo.BuildString})";
                }
                catch 
                {
                    m_ApplicationVersionString = string.Empty;
                }

                try
                {
                    // A null from the platform is turned into an empty string as well, so after
                    // loading every field holds a non-null string.
                    m_Model = DeviceInfo.Model ?? string.Empty;
                }
                catch 
                {
                    m_Model = string.Empty;
                }

                try
                {
                    m_Manufacturer = DeviceInfo.Manufacturer ?? string.Empty;
                }
                catch 
                {
                    m_Manufacturer = string.Empty;
                }

                try
                {
                    m_Name = DeviceInfo.Name ?? string.Empty;
                }
                catch 
                {
                    m_Name = string.Empty;
                }

                try
                {
                    m_VersionString = DeviceInfo.VersionString ?? string.Empty;
                }
                catch 
                {
                    m_VersionString = string.Empty;
                }

                try
                {
                    // Platform comes from Xamarin.Forms Device rather than Essentials and is
                    // stored as that runtime platform name.
                    m_Platform = Xamarin.Forms.Device.RuntimePlatform ?? string.Empty;
                }
                catch 
                {
                    m_Platform = string.Empty;
                }

                try
                {
                    // Idiom and device type are not strings, so they are stored in their ToString
                    // form.
                    m_Idiom = DeviceInfo.Idiom.ToString();
                }
                catch 
                {
                    m_Idiom = string.Empty;
                }

                try
                {
                    m_DeviceType = DeviceInfo.DeviceType.ToString();
                }
                catch 
                {
                    m_DeviceType = string.Empty;
                }
            }
            catch
            { 

            }
            finally
            {
                // Running in finally ensures the flag is set however the body ends, which stops
                // Initialize from being repeated.
                m_IsInitialized = true;
            }
        }

        /// <summary>
        /// Getter for ApplicationVersionString property.
        /// </summary>
        public string? ApplicationVersion
        {
            get
            {
                // Every getter repeats this guard, so whichever property is read first triggers
                // the one-time load.
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_ApplicationVersionString;
            }
        }

        /// <summary>
        /// Getter for Model property.
        /// </summary>
        public string? Model
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_Model;
            }
        }

        /// <summary>
        /// Getter for Manufacturer property.
        /// </summary>
        public string? Manufacturer
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_Manufacturer;
            }
        }

        /// <summary>
        /// Getter for Name property.
        /// </summary>
        public string? Name
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_Name;
            }
        }

        /// <summary>
        /// Getter for VersionString property.
        /// </summary>
        public string VersionString
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                // The null-forgiving operator relies on Initialize having given each field a
                // non-null string before the flag is set.
                return m_VersionString!;
            }
        }

        /// <summary>
        /// Getter for Platform property.
        /// </summary>
        public string Platform
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_Platform!;
            }
        }

        /// <summary>
        /// Getter for Idiom property.
        /// </summary>
        public string Idiom
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_Idiom!;
            }
        }

        /// <summary>
        /// Getter for DeviceType property.
        /// </summary>
        public string DeviceType
        {
            get
            {
                if (!m_IsInitialized)
                {
                    Initialize();
                }
                return m_DeviceType!;
            }
        }
    }
}
