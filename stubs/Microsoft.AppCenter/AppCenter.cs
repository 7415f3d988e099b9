// Stands in for Microsoft.AppCenter.AppCenter (Microsoft.AppCenter 4.x): starts the services it is
// given. Nothing is sent anywhere: what the services are given goes to AppCenterLog's file.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The SDK's entry point.
    /// </summary>
    public static class AppCenter
    {
        const string LogTag = "AppCenter";
        static readonly HashSet<Type> startedServices = new HashSet<Type>();

        /// <summary>
        /// Starts the given services. The app secret names the back end the reports would go to;
        /// nothing goes there.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            if (string.IsNullOrEmpty(appSecret))
                throw new ArgumentException("appSecret may not be null or empty", nameof(appSecret));

            lock (startedServices)
            {
                foreach (var service in services ?? Type.EmptyTypes)
                {
                    if (startedServices.Add(service))
                        AppCenterLog.Info(LogTag, $"{service.Name} service started.");
                    else
                        AppCenterLog.Warn(LogTag, $"{service.Name} service has already been started.");
                }
            }
        }

        /// <summary>Whether the given service was started.</summary>
        internal static bool IsStarted(Type service)
        {
            lock (startedServices)
                return startedServices.Contains(service);
        }
    }
}
