// Stand-in for the Android host: Xamarin.Forms.Platform.Android's _IsolatedStorageFile (the app's
// private file store), kept in a folder under the state directory.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>The app's private file store (Device.PlatformServices.GetUserStoreForApplication), in a folder.</summary>
	internal sealed class PhoneIsolatedStorage : IIsolatedStorageFile
	{
		#region Fields

		private readonly string m_Root;

		#endregion

		#region Constructor

		/// <summary>Creates the store in <paramref name="root"/>, creating the folder if needed.</summary>
		public PhoneIsolatedStorage(string root)
		{
			m_Root = root;
			Directory.CreateDirectory(root);
		}

		#endregion

		#region Methods

		/// <inheritdoc/>
		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(FullPath(path));
			return Task.CompletedTask;
		}

		/// <inheritdoc/>
		public Task<bool> GetDirectoryExistsAsync(string path)
		{
			return Task.FromResult(Directory.Exists(FullPath(path)));
		}

		/// <inheritdoc/>
		public Task<bool> GetFileExistsAsync(string path)
		{
			return Task.FromResult(File.Exists(FullPath(path)));
		}

		/// <inheritdoc/>
		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
		{
			return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(FullPath(path)), TimeSpan.Zero));
		}

		/// <inheritdoc/>
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
		{
			return OpenFileAsync(path, mode, access, FileShare.Read);
		}

		/// <inheritdoc/>
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
		{
			return Task.FromResult<Stream>(new FileStream(FullPath(path), mode, access, share));
		}

		/// <summary>The store's path of a file or folder named relative to it.</summary>
		private string FullPath(string path)
		{
			return Path.Combine(m_Root, path.TrimStart('/', '\\'));
		}

		#endregion
	}
}
