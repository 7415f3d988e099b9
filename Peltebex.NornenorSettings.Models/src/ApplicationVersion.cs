namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// An app version "major.minor[.build[.revision]]", kept as a System.Version and written to
    /// JSON as its string by ApplicationVersionConverter. Versions compare part by part, a missing
    /// part below 0 (so "3.4" &lt; "3.4.0"), and null is lower than any version.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(ApplicationVersionConverter))]
    public class ApplicationVersion : IComparable<ApplicationVersion>
    {
        private readonly Version m_Version;

        public ApplicationVersion(int major, int minor, int build, int revision)
            : this(new Version(major, minor, build, revision))
        {
        }

        private ApplicationVersion(Version version)
        {
            m_Version = version;
        }

        /// <summary>
        /// False, and a null result, for null, empty or malformed text such as "1" or "1.x.2".
        /// </summary>
        public static bool TryParse(string stringValue, out ApplicationVersion applicationVersion)
        {
            applicationVersion = Version.TryParse(stringValue, out Version version) ? new ApplicationVersion(version) : null;
            return applicationVersion != null;
        }

        public int CompareTo(ApplicationVersion other)
        {
            return other == null ? 1 : m_Version.CompareTo(other.m_Version);
        }

        /// <summary>
        /// The parts as given, e.g. "3.4.1.57".
        /// </summary>
        public override string ToString()
        {
            return m_Version.ToString();
        }

        private static int Compare(ApplicationVersion left, ApplicationVersion right)
        {
            return left == null ? (right == null ? 0 : -1) : left.CompareTo(right);
        }

        public static bool operator <(ApplicationVersion left, ApplicationVersion right) => Compare(left, right) < 0;

        public static bool operator >(ApplicationVersion left, ApplicationVersion right) => Compare(left, right) > 0;

        public static bool operator <=(ApplicationVersion left, ApplicationVersion right) => Compare(left, right) <= 0;

        public static bool operator >=(ApplicationVersion left, ApplicationVersion right) => Compare(left, right) >= 0;
    }
}
