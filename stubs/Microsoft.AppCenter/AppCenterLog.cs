// Stands in for Microsoft.AppCenter.AppCenterLog (Microsoft.AppCenter 4.x): the SDK's log, kept in
// appcenter.log in the folder named by the PRIROTIX_STATE_DIR environment setting (default:
// PriroTix under the temp folder).
using System;
using System.IO;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The SDK's log.
    /// </summary>
    public static class AppCenterLog
    {
        static readonly object locker = new object();

        /// <summary>The log file.</summary>
        static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PRIROTIX_STATE_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "PriroTix");

                return Path.Combine(folder, "appcenter.log");
            }
        }

        public static void Info(string tag, string message, Exception exception = null) => Write("INFO", tag, message, exception);

        public static void Warn(string tag, string message, Exception exception = null) => Write("WARN", tag, message, exception);

        public static void Error(string tag, string message, Exception exception = null) => Write("ERROR", tag, message, exception);

        static void Write(string level, string tag, string message, Exception exception)
        {
            var line = $"{DateTime.UtcNow:O} {level} {tag}: {message}{Environment.NewLine}";
            if (exception != null)
                line += exception + Environment.NewLine;

            lock (locker)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.AppendAllText(FilePath, line);
            }
        }
    }
}
