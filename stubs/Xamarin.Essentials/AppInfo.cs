// Stands in for Xamarin.Essentials 1.8.1: AppInfo. The version is the app package's (the
// platform head's assembly version: Major.Minor.Build as the version name, Revision as the
// build); the host may give another with AppInfo.SetVersion.
using System;
using System.Reflection;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The installed app's version.
    /// </summary>
    public static class AppInfo
    {
        static string versionString;
        static string buildString;

        /// <summary>The version name, e.g. "3.4.1".</summary>
        public static string VersionString
        {
            get
            {
                if (versionString == null)
                    versionString = HeadVersion().ToString(3);

                return versionString;
            }
        }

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
        public static string BuildString
        {
            get
            {
                if (buildString == null)
                    buildString = Math.Max(HeadVersion().Revision, 0).ToString();

                return buildString;
            }
        }

        /// <summary>
        /// For the host (the app never calls it): sets the installed version name and build number.
        /// </summary>
        public static void SetVersion(string versionString, string buildString)
        {
            AppInfo.versionString = versionString;
            AppInfo.buildString = buildString;
        }

        static Version HeadVersion() => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version;
    }
}
