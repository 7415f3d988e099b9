using System;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Exception thrown when the application version is not supported.
    /// </summary>
    public class UnsupportedVersionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedVersionException"/> class.
        /// </summary>
        /// <param name="version">The unsupported version.</param>
        public UnsupportedVersionException(string version)
            : base(string.Format(AppResources.VersionCheck.VersionUnsupportedException, version))
        {
        }
    }
}
