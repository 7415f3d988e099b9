/*
 * Returns the cache directory path as a string.
 */
namespace PriroTix.UI.Services
{
    public interface IFileSystemHelper
    {
        string GetCachePath();
    }
}
