using System;
using Microsoft.AppCenter.Crashes;
using System.Collections.Generic;
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    //
    // Summary:
    //     Central class for AppCenter crash reporting functionality
    public static class AppCenterHelper
    {


        #region Crashes
        //
        // Summary:
        //     Track an exception together with the page it occurred on.
        public static void TrackException(Exception ex, PageType page)
        {
            // Null exceptions are ignored; the page name is attached so crashes can be grouped by
            // page.
            if (m_UseAppCenterHelper)
            {
                if (ex != null)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Page", page.ToString() }
                    });
                }
            }
            else
            {
                AppCenterHelperDissabledMessage();
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Always true here, so the disabled branch never runs unless this field is changed.
        /// </summary>
        static bool m_UseAppCenterHelper = true; // allow for this helper to be disabled under certain circumstances
        private static void AppCenterHelperDissabledMessage()
        {
        }
        #endregion
    }
}
