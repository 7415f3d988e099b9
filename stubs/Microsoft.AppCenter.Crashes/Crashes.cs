// Stands in for Microsoft.AppCenter.Crashes.Crashes (Microsoft.AppCenter.Crashes 4.x): once started
// through AppCenter.Start, the errors the app tracks and the crashes it has go to AppCenterLog's
// file. No report is sent, so the sending events are never raised.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public delegate void SendingErrorReportEventHandler(object sender, SendingErrorReportEventArgs e);

    public delegate void SentErrorReportEventHandler(object sender, SentErrorReportEventArgs e);

    public delegate void FailedToSendErrorReportEventHandler(object sender, FailedToSendErrorReportEventArgs e);

    /// <summary>
    /// Crash and error reporting.
    /// </summary>
    public static class Crashes
    {
        const string LogTag = "AppCenterCrashes";

        static Crashes()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
            {
                if (AppCenter.IsStarted(typeof(Crashes)))
                    AppCenterLog.Error(LogTag, "Crash recorded.", e.ExceptionObject as Exception);
            };
        }

        /// <summary>Raised before a crash report is sent.</summary>
        public static event SendingErrorReportEventHandler SendingErrorReport;

        /// <summary>Raised after a crash report was sent.</summary>
        public static event SentErrorReportEventHandler SentErrorReport;

        /// <summary>Raised when a crash report could not be sent.</summary>
        public static event FailedToSendErrorReportEventHandler FailedToSendErrorReport;

        /// <summary>
        /// Records a handled error with its properties. Ignored, as by the SDK, until Crashes is started.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsStarted(typeof(Crashes)))
            {
                AppCenterLog.Error(LogTag, "Crashes service is not started; the error is not tracked.");
                return;
            }

            var text = properties == null || properties.Count == 0
                ? string.Empty
                : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            AppCenterLog.Info(LogTag, "Error tracked." + text, exception);
        }
    }

    /// <summary>
    /// A crash report.
    /// </summary>
    public class ErrorReport
    {
        public string Id { get; internal set; }

        public DateTimeOffset AppErrorTime { get; internal set; }

        public string StackTrace { get; internal set; }
    }

    public class SendingErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class SentErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class FailedToSendErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }

        public object Exception { get; set; }
    }
}
