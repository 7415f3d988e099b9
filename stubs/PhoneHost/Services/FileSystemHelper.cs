// Stand-in for the Android head's IFileSystemHelper: the app's cache folder (Context.CacheDir),
// here a folder in the state folder.
using System.IO;
using PriroTix.UI.Services;

namespace PhoneHost.Services
{
	/// <summary>The app's cache folder on the phone stand-in.</summary>
	public class FileSystemHelper : IFileSystemHelper
	{
		#region Methods

		/// <summary>The cache folder (cache under the state folder), made if missing.</summary>
		public string GetCachePath()
		{
			return Directory.CreateDirectory(Path.Combine(PhonePlatform.StateDirectory, "cache")).FullName;
		}

		#endregion
	}
}
