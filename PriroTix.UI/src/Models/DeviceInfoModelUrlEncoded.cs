/*
 * Collects device and app details once per process, URL-encodes each one and exposes them as
 * strings, using empty text for any value that cannot be read. Every getter, on any instance,
 * checks the shared static flag and calls Initialize on the first read. After that, all instances
 * return the same cached static values. Each value is read in its own try block, so one failure
 * does not blank the others.
 */
using Xamarin.Essentials;
using PriroTix.UI.Services;
using Simplicity.Core.Helpers;

namespace PriroTix.UI.Models
{
    public class DeviceInfoModelUrlEncoded
    {
        private static bool m_IsInitialized;
        private static string m_ApplicationVersionString;
        private static string m_Model;
        private static string m_Manufacturer;
        private static string m_Name;
        private static string m_VersionString;
        private static string m_Platform;
        private static string m_Idiom;
        private static string m_DeviceType;

        /// <summary>
        /// The finally block sets m_IsInitialized even when something throws, so this runs once. A
        /// value left empty by a failure is not retried on later reads. Null sources are turned
        /// into empty text, so values filled here are never null.
        /// </summary>
        private static void Initialize()
        {
            try
            {
                try
                {
                    // Builds "version (build)" before encoding. For example, version 2.1 and build
                    // 45 give "2.1 (45)", and that whole string is what gets encoded.
                    m_ApplicationVersionString = StringHelper.UrlEncode(string.Format("{0} ({1})", AppInfo.VersionString, AppInfo.BuildString));
                }
                catch
                {
                    m_ApplicationVersionString = string.Empty;
                }

                try
                {
                    string model = DeviceInfo.Model;
                    // The null check keeps UrlEncode from receiving null, and the ?? covers a null
                    // result from it. Manufacturer, name, OS version and platform repeat the same
                    // pattern.
                    m_Model = (model == null ? null : StringHelper.UrlEncode(model)) ?? string.Empty;
                }
                catch
                {
                    m_Model = string.Empty;
                }

                try
                {
                    string manufacturer = DeviceInfo.Manufacturer;
                    m_Manufacturer = (manufacturer == null ? null : StringHelper.UrlEncode(manufacturer)) ?? string.Empty;
                }
                catch
                {
                    m_Manufacturer = string.Empty;
                }

                try
                {
                    string name = DeviceInfo.Name;
                    m_Name = (name == null ? null : StringHelper.UrlEncode(name)) ?? string.Empty;
                }
                catch
                {
                    m_Name = string.Empty;
                }

                try
                {
                    string versionString = DeviceInfo.VersionString;
                    m_VersionString = (versionString == null ? null : StringHelper.UrlEncode(versionString)) ?? string.Empty;
                }
                catch
                {
                    m_VersionString = string.Empty;
                }

                try
                {
                    string platform = Xamarin.Forms.Device.RuntimePlatform;
                    m_Platform = (platform == null ? null : StringHelper.UrlEncode(platform)) ?? string.Empty;
                }
                catch
                {
                    m_Platform = string.Empty;
                }

                try
                {
                    // Idiom and DeviceType are turned into text with ToString before encoding. A
                    // failure in either leaves only that value empty.
                    m_Idiom = StringHelper.UrlEncode(DeviceInfo.Idiom.ToString());
                }
                catch
                {
                    m_Idiom = string.Empty;
                }

                try
                {
                    m_DeviceType = StringHelper.UrlEncode(DeviceInfo.DeviceType.ToString());
                }
                catch
                {
                    m_DeviceType = string.Empty;
                }
            }
            catch 
            {
                // Do nothing
            }
            finally
            {
                m_IsInitialized = true;
            }
        }

        public string ApplicationVersion
        {
            get
            {
                // Same lazy check as every other getter. Whichever getter is read first fills all
                // eight values.
                if (!m_IsInitialized) Initialize();
                return m_ApplicationVersionString;
            }
        }

        public string Model
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_Model;
            }
        }

        public string Manufacturer
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_Manufacturer;
            }
        }

        public string Name
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_Name;
            }
        }

        public string VersionString
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_VersionString;
            }
        }

        public string Platform
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_Platform;
            }
        }

        public string Idiom
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_Idiom;
            }
        }

        public string DeviceType 
        {
            get
            {
                if (!m_IsInitialized) Initialize();
                return m_DeviceType;
            }
        }

    }
}
