using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.Popup;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Helper class that is used for app version checking
    /// </summary>
    public static class VersionCheckHelper
    {
        /// <summary>
        /// Stored version since it never gets changed via code
        /// </summary>
        private static ApplicationVersion m_AppVersion;

        #region VersionCheckHelper
        /// <summary>
        /// Determines whether [is application version ok to run].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is application version ok to run]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAppVersionOkToRun()
        {
            // Stays false when AppSettings is null.
            var isOkToRun = false;

            var applicationSettings = ApplicationModel.Instance.ApplicationSettings;
            if (applicationSettings.AppSettings != null)
            {
                // A missing VersionCompatibility counts as no forced upgrade.
                var forceUpdate = applicationSettings.AppSettings.VersionCompatibility?.ForceUpgrade ?? false;
                var minimumVersion = applicationSettings.AppSettings.VersionCompatibility?.MinimumVersion;
                var currentVersion = applicationSettings.AppSettings.VersionCompatibility?.CurrentVersion;

                if (AppVersion < minimumVersion) isOkToRun = false;
                else if (AppVersion < currentVersion && forceUpdate) isOkToRun = false;
                else isOkToRun = true;
            }

            return isOkToRun;
        }

        /// <summary>
        /// Determines whether update is available
        /// Only when current app version is less than the app version stored on server
        /// AND AppStoreUrl is provided
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is update available]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUpdateAvailable()
        {
            return (!IsUpToDate() && !string.IsNullOrEmpty(ApplicationModel.Instance.ApplicationSettings?.AppSettings?.VersionCompatibility?.AppStoreUrl));
        }

        /// <summary>
        /// Determines whether app version is up to date
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is up to date]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsUpToDate()
        {
            // Reports false without AppSettings. IsUpdateAvailable still returns false then,
            // because the store URL lookup also yields null.
            var isUpToDate = false;

            var applicationSettings = ApplicationModel.Instance.ApplicationSettings;
            if (applicationSettings.AppSettings != null)
            {
                var currentVersion = applicationSettings.AppSettings.VersionCompatibility?.CurrentVersion;

                isUpToDate = AppVersion >= currentVersion;
            }

            return isUpToDate;
        }

        /// <summary>
        /// Version based on BuildString in Platform specific AssemblyInfo.cs
        /// [Patch].[BuildNumber]
        /// </summary>
        /// <value>
        /// The application version.
        /// </value>
        public static ApplicationVersion AppVersion
        {
            get
            {
                // Built on first use only, then reused. Example: version 3.4.1 with BuildString
                // "57" gives the parts 3, 4, 1 and 57.
                if(m_AppVersion == null)
                {
                    int build;

                    // A non-numeric or missing BuildString falls back to build 0.
                    if (!int.TryParse(AppInfo.BuildString, out build))
                    {
                        build = 0;
                    }

                    m_AppVersion = new ApplicationVersion(AppInfo.Version.Major, AppInfo.Version.Minor, AppInfo.Version.Build, build);
                }

                return m_AppVersion;
            }
        }

        /// <summary>
        /// Shows the application upgrade mandatory dialog asynchronous.
        /// </summary>
        /// <returns></returns>
        public static Task<PopupDialogResult> ShowAppUpgradeMandatoryDialogAsync(System.Action upgradeAction = null, System.Action declinedAction = null)
        {
			// Tracked through AnalyticsServiceHelper as a specific prompt. Only upgradeAction is
			// handed to the page.
			AnalyticsServiceHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.Specific, PriroTix.UI.Core.SpecificPromptType.VersionUpgradeMandatory);

			VersionUpgradeMandatoryPopupPage versionUpgradeMandatoryPopupPage = new VersionUpgradeMandatoryPopupPage(AppResources.VersionCheck.UpdateAvailable_Mandatory_Title, AppResources.VersionCheck.UpdateAvailable_Mandatory_Message, AppResources.VersionCheck.UpdateAvailable_Mandatory_Confirmation_ButtonText, upgradeAction);
			return versionUpgradeMandatoryPopupPage.ShowDialogAsync();
		}

		/// <summary>
		/// Shows the application upgrade optional dialog asynchronous.
		/// </summary>
		/// <returns></returns>
		public static Task<PopupDialogResult> ShowAppUpgradeOptionalDialogAsync()
		{
			// Tracked as a general prompt. The caller reads the returned result to decide whether
			// to open the store.
			AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.General, Simplicity.UI.XF.PromptTypes.GeneralPromptType.VersionUpgradeOptional);

			OkCancelPopupPage okCancelPopupPage = new OkCancelPopupPage(AppResources.VersionCheck.UpdateAvailable_Optional_Title, AppResources.VersionCheck.UpdateAvailable_Optional_Message, AppResources.VersionCheck.UpdateAvailable_Optional_Confirmation_ButtonText, AppResources.VersionCheck.UpdateAvailable_Optional_Decline_ButtonText);
            return okCancelPopupPage.ShowDialogAsync();
        }

        /// <summary>
        /// Opens the application store asynchronous.
        /// </summary>
        /// <returns></returns>
        public static async Task OpenAppStoreAsync()
        {
            // Launcher failures are reported through AppCenterHelper instead of being thrown.
            // Without a store URL nothing opens.
            try
            {
                var url = ApplicationModel.Instance.ApplicationSettings?.AppSettings?.VersionCompatibility?.AppStoreUrl;
                
                if(!string.IsNullOrEmpty(url))
                {
                    await Launcher.OpenAsync(url);
                }
            }
            catch(Exception ex)
            {
                AppCenterHelper.TrackException(ex, Core.PageType.Version);
            }
        }
        #endregion
    }
}
