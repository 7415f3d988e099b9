// Stands in for Xamarin.Essentials 1.8.1: AppInfo. The version is the app package's (the
// platform head's assembly version: Major.Minor.Build as the version name, Revision as the
// build).
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The installed app's version.
    /// </summary>
    public static class AppInfo
    {
        /// <summary>The version name, e.g. "3.4.1".</summary>
        public static string VersionString => HeadVersion().ToString(3);

        /// <summary>The version name parsed as a version.</summary>
        public static Version Version
        {
            get
            {
                Version version;
                if (Version.TryParse(VersionString, out version))
                    return version;

                int major;
                if (int.TryParse(VersionString, out major))
                    return new Version(major, 0);

                return new Version(0, 0);
            }
        }

        /// <summary>The build number, e.g. "57".</summary>
        public static string BuildString => Math.Max(HeadVersion().Revision, 0).ToString();

        static Version HeadVersion() => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version;
    }
}
