/*
 * Plain data holder for a file's name, path, directory and cache type, with no logic.
 */
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PriroTix.UI
{
    public class ImportFile
    {
        public string Name { get; set; }
        public string FullPath { get; set; }
        public string Directory { get; set; }
        public string CacheType { get; set; }
    }
}
