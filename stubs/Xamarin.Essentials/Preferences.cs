// Stands in for Xamarin.Essentials 1.8.1: Preferences. Kept as Android keeps shared preferences:
// an XML file, here preferences.xml in the folder named by the PRIROTIX_STATE_DIR environment
// setting (default: PriroTix under the temp folder).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The app's key/value settings, kept in a file.
    /// </summary>
    public static class Preferences
    {
        /// <summary>
        /// Only string and bool values in the default file are kept here; Xamarin.Essentials also
        /// stores int, long, float, double and DateTime values and takes a shared-file name.
        /// </summary>
        static readonly object locker = new object();

        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PRIROTIX_STATE_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "PriroTix");

                return Path.Combine(folder, "preferences.xml");
            }
        }

        public static bool ContainsKey(string key) => Find(Load(), key) != null;

        public static void Remove(string key)
        {
            lock (locker)
            {
                var map = Load();
                Find(map, key)?.Remove();
                Save(map);
            }
        }

        public static void Clear()
        {
            lock (locker)
                Save(new XElement("map"));
        }

        public static string Get(string key, string defaultValue)
        {
            var element = Find(Load(), key);
            return element == null ? defaultValue : element.Value;
        }

        public static bool Get(string key, bool defaultValue)
        {
            var element = Find(Load(), key);
            return element == null ? defaultValue : bool.Parse((string)element.Attribute("value"));
        }

        public static void Set(string key, string value)
        {
            if (value == null)
                Remove(key);
            else
                Put(key, new XElement("string", new XAttribute("name", key), value));
        }

        public static void Set(string key, bool value) =>
            Put(key, new XElement("boolean", new XAttribute("name", key), new XAttribute("value", value ? "true" : "false")));

        static void Put(string key, XElement element)
        {
            lock (locker)
            {
                var map = Load();
                Find(map, key)?.Remove();
                map.Add(element);
                Save(map);
            }
        }

        static XElement Find(XElement map, string key) =>
            map.Elements().FirstOrDefault(e => (string)e.Attribute("name") == key);

        static XElement Load()
        {
            lock (locker)
                return File.Exists(FilePath) ? XElement.Load(FilePath) : new XElement("map");
        }

        static void Save(XElement map)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            map.Save(FilePath);
        }
    }
}
