/*
 * Turns an error into user-facing text by trying resource keys from most to least specific. The
 * order is: a service provider error code, then the app error code, then the HTTP status code,
 * then a page-level generic message and finally a global one. Within each tier a page-specific key
 * is tried before a "General_" key. A tier runs only while no earlier tier has produced text,
 * since ResourceManager.GetString returns null for a missing key. Int32.MinValue marks an absent
 * error or status code, and GetFullErrorCode builds a dash-joined code from the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Services;

namespace PriroTix.UI.Helpers
{
	public class ErrorMessageHelper
	{
		/// <summary>
		/// When useNewMessageFormat is false, the message is merged into ErrorMessage_FormatString
		/// along with a line break, both codes and the numeric page type; when true, the bare
		/// message is returned. Example for page type P, errorCode 12 and no provider errors: the
		/// keys tried are "P_ErrorCodeMessage_12", then "General_ErrorCodeMessage_12", then the
		/// status-code keys, then "P_General_ErrorMessage".
		/// </summary>
		public static string GetErrorMessage(int errorCode, int statusCode, PageType pageType, List<ServiceProviderError> serviceProviderError = null, bool useNewMessageFormat = false)
		{
			string formatString = ErrorMessages.ErrorMessage_FormatString;
			string returnString = String.Empty;

			if (HasServiceProviderError(serviceProviderError))
			{
				// HasServiceProviderError has just confirmed at least one entry with a non-empty
				// Code, so FirstOrDefault here cannot return null.
				string errorCodeWithMessage = serviceProviderError.Where(x => !String.IsNullOrEmpty(x.Code)).FirstOrDefault().Code;

				if (pageType != PageType.None)
				{
					// Hyphens become underscores because the code is embedded in a resource key,
					// so a code "AB-1" looks up "P_ServiceProviderErrorMessage_AB_1".
					returnString = ErrorMessages.ResourceManager.GetString($"{pageType}_ServiceProviderErrorMessage_{errorCodeWithMessage.Replace("-", "_")}");
				}

				if (String.IsNullOrEmpty(returnString))
					returnString = ErrorMessages.ResourceManager.GetString($"General_ServiceProviderErrorMessage_{errorCodeWithMessage.Replace("-", "_")}");

				// If this generic provider resource exists, the error-code and status-code tiers
				// below are skipped for any provider error.
				if (String.IsNullOrEmpty(returnString))
					returnString = ErrorMessages.ResourceManager.GetString($"General_ServiceProviderErrorMessage");
			}

			if (String.IsNullOrEmpty(returnString) && errorCode != Int32.MinValue)
			{
				if (pageType != PageType.None)
				{
					returnString = ErrorMessages.ResourceManager.GetString($"{pageType}_ErrorCodeMessage_{errorCode}");
				}

				if (String.IsNullOrEmpty(returnString))
					returnString = ErrorMessages.ResourceManager.GetString($"General_ErrorCodeMessage_{errorCode}");
			}

			if (String.IsNullOrEmpty(returnString) && statusCode != Int32.MinValue)
			{
				if (pageType != PageType.None)
				{
					returnString = ErrorMessages.ResourceManager.GetString($"{pageType}_StatusCodeMessage_{statusCode}");
				}

				if (String.IsNullOrEmpty(returnString))
					returnString = ErrorMessages.ResourceManager.GetString($"General_StatusCodeMessage_{statusCode}");
			}

			if (String.IsNullOrEmpty(returnString))
			{
				if (pageType != PageType.None)
				{
					returnString = ErrorMessages.ResourceManager.GetString($"{pageType}_General_ErrorMessage");
				}

				if (String.IsNullOrEmpty(returnString))
					returnString = ErrorMessages.General_ErrorMessage;
			}

			// The sentinels are changed to 0 only after all lookups are done, so the formatted
			// text shows 0 instead of Int32.MinValue for an absent code.
			if (errorCode == Int32.MinValue)
				errorCode = 0;

			if (statusCode == Int32.MinValue)
				statusCode = 0;

			return useNewMessageFormat ? returnString : String.Format(formatString, returnString, Environment.NewLine, errorCode, statusCode, (int)pageType);
		}

		public static string GetErrorMessageOnly(int errorCode, int statusCode, PageType pageType, List<ServiceProviderError> serviceProviderError = null)
		{
			return GetErrorMessage(errorCode, statusCode, pageType, serviceProviderError, true);
		}

		/// <summary>
		/// Returns true only when the list is non-empty, the code is non-empty and some entry's
		/// Code is exactly equal to it (case-sensitive).
		/// </summary>
		public static bool IsServiceProviderError(List<ServiceProviderError> serviceProviderErrors, string serviceProviderErrorCode)
		{
			bool isServiceProviderError = false;

			if (serviceProviderErrors != null && serviceProviderErrors?.Count > 0)
			{
				if (!String.IsNullOrEmpty(serviceProviderErrorCode))
				{
					isServiceProviderError = serviceProviderErrors.Any(x => x.Code == serviceProviderErrorCode);
				}
			}

			return isServiceProviderError;
		}

		public static bool HasServiceProviderError(List<ServiceProviderError> serviceProviderErrors)
		{
			bool hasServiceProviderError = false;

			if (serviceProviderErrors != null && serviceProviderErrors?.Count > 0)
			{
				hasServiceProviderError = serviceProviderErrors.Any(x => !String.IsNullOrEmpty(x.Code));
			}

			return hasServiceProviderError;
		}

		/// <summary>
		/// Unlike GetErrorMessage, this keeps Int32.MinValue sentinels as they are. Example:
		/// errorCode 12, statusCode 400, pageType 3 and a first non-empty provider code "X-9" give
		/// "X-9-12-400-3"; with no provider code the result is "12-400-3".
		/// </summary>
		public static string GetFullErrorCode(int errorCode, int statusCode, int pageType, List<ServiceProviderError> serviceProviderError = null)
		{
			string serviceProviderErrorCode = serviceProviderError?.FirstOrDefault(x => !String.IsNullOrEmpty(x.Code))?.Code;
			string fullErrorCode = $"{errorCode}-{statusCode}-{pageType}";

			if (!string.IsNullOrEmpty(serviceProviderErrorCode))
			{
				fullErrorCode = serviceProviderErrorCode + "-" + fullErrorCode;
			}

			return fullErrorCode;
		}
	}
}
