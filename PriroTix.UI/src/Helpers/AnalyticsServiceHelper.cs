/*
 * Records app analytics events through one shared event-tracking service held by the base
 * AnalyticsHelper. Most public Track methods first call SetEventTrackingService, which creates
 * that service once from the configured provider and applies the user's tracking opt-in. They then
 * pass the page, endpoint or login method as text to the matching base method. Login and
 * registration set the analytics user id before the event, while failed logins and logouts clear
 * it. TrackPopup builds its event itself and checks the opt-in directly.
 */
using System;
using System.Collections.Generic;
using System.Net;

using PriroTix.UI.Core;
using PriroTix.UI.Models;
using PriroTix.UI.Services;

using Simplicity.UI.XF.Helpers;
using Simplicity.UI.XF.IDependencies;
using Simplicity.UI.XF.PromptTypes;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    public class AnalyticsServiceHelper : AnalyticsHelper
    {
		private static IAnalyticsService m_EventTracking = null;

		static bool m_DebugAnalytics = false;
		/// <summary>
		/// Each read copies the opt-in from the stored tracking state into the base helper's
		/// UseAnalyticsHelper, so the base methods see the current choice; a missing state or a
		/// missing opt-in yields false.
		/// </summary>
		static bool UseAnalytics
		{
			get
			{
				AnalyticsHelper.UseAnalyticsHelper = AppTrackingStateHelper.GetState()?.TrackOptIn;

				return AnalyticsHelper.UseAnalyticsHelper ?? false;
			}
		}

		/// <summary>
		/// The service is created only while the base field is null. With a provider other than
		/// AppCenter or Firebase it stays null, so the setup is tried again on the next call. Any
		/// exception during setup is swallowed.
		/// </summary>
		private static void SetEventTrackingService()
		{
			try
			{
				if (AnalyticsHelper.EventTrackingService == null)
				{
					var trackingProvider = Config.AppSettings?.AnalyticsConfiguration?.EventTrackingProvider;

					switch (trackingProvider)
					{
						case AnalyticsProvider.AppCenter: AnalyticsHelper.EventTrackingService = new AppCenterAnalyticsService(); break;
						case AnalyticsProvider.Firebase: AnalyticsHelper.EventTrackingService = DependencyService.Get<IAnalyticsService>(); break;
						default: break;
					}

					// Collection is switched on or off from the opt-in only when setup runs; if no
					// service was created, the null-conditional call in
					// SetAnalyticsCollectionEnabled does nothing.
					SetAnalyticsCollectionEnabled(UseAnalytics);
				}
			}
			catch (Exception) { }
		}

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			try
			{
				AnalyticsHelper.EventTrackingService?.SetAnalyticsCollectionEnabled(enabled);
			}
			catch (Exception) { }
		}

		public static void TrackNavigation(PageType page)
		{
			SetEventTrackingService();
			AnalyticsHelper.TrackNavigation(page.ToString());
		}

		public static void TrackCategoryNavigation(PageType page, string categoryId, string categoryName)
		{
			SetEventTrackingService();
			AnalyticsHelper.TrackCategoryNavigation(page.ToString(), categoryId, categoryName);
		}

		public static void TrackLogin(PageType page, LoginMethod loginMethod, string userId, bool registrationComplete)
		{
			SetEventTrackingService();
			// The user id is set before the login event so that the event is recorded against that
			// user.
			AnalyticsHelper.SetUserId(userId);
			AnalyticsHelper.TrackLogin(page.ToString(), loginMethod.ToString(), userId, registrationComplete);
		}

		public static void TrackLoginFailed(PageType page, LoginMethod loginMethod, bool registrationComplete, int errorCode = 0, HttpStatusCode statusCode = HttpStatusCode.OK)
		{
			SetEventTrackingService();
			// The user id is cleared here, as on logout, so later events carry no user.
			AnalyticsHelper.SetUserId(null);
			AnalyticsHelper.TrackLoginFailed(page.ToString(), loginMethod.ToString(), registrationComplete, errorCode, statusCode);
		}

		public static void TrackLogout(PageType page, bool tokenExpired = false, bool unauthorized = false)
		{
			SetEventTrackingService();
			AnalyticsHelper.SetUserId(null);
			AnalyticsHelper.TrackLogout(page.ToString(), tokenExpired, unauthorized);
		}

		public static void TrackRegistration(PageType page, LoginMethod loginMethod, string userId)
		{
			SetEventTrackingService();
			AnalyticsHelper.SetUserId(userId);
			AnalyticsHelper.TrackRegistration(page.ToString(), loginMethod.ToString(), userId);
		}

		public static void TrackPopup(PromptType promptType, SpecificPromptType specificPromptType)
		{
			// The app-tracking prompt is recorded even when the user has not opted in; any other
			// prompt is recorded only with opt-in.
			if (UseAnalytics || specificPromptType == SpecificPromptType.AppTracking)
			{
				try
				{
					var parameters = new Dictionary<string, string>
					{
						{ "prompt_type", AnalyticsHelper.GetPromptType(promptType) },
						{ "prompt_detail", specificPromptType.ToString() }
					};

					// No SetEventTrackingService call is made here, so if no earlier Track call
					// created the service, the null-conditional call skips the event.
					AnalyticsHelper.EventTrackingService?.TrackEvent("prompt_popup", parameters);
				}
				catch (Exception) { }
			}
			else
			{
				AnalyticsHelper.AnalyticsHelperDissabledMessage();
			}
		}

		public static void TrackApiCall(PageType page, ApiEndpoint endpoint, bool dataReturned = true, int errorCode = 0, HttpStatusCode statusCode = HttpStatusCode.OK)
		{
			SetEventTrackingService();
			AnalyticsHelper.TrackApiCall(page.ToString(), endpoint.ToString(), dataReturned, errorCode, statusCode);
		}

		public static void TrackApiError(PageType page, ApiEndpoint endpoint, int errorCode, HttpStatusCode statusCode)
		{
			SetEventTrackingService();
			AnalyticsHelper.TrackApiError(page.ToString(), endpoint.ToString(), errorCode, statusCode);
		}
    }
}
