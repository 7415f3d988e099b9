using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriroTix.AppResources;
using PriroTix.UI.Helpers;
using PriroTix.UI.Services;
using Simplicity.UI.XF.Popup;

namespace PriroTix.UI.Core
{
    #region PopupMessage

    /// <summary>
    /// The app's message popups: errors, connection problems, successes, plain messages and
    /// ok/cancel questions. Each task completes once the popup has been answered.
    /// </summary>
    public static class PopupMessage
    {
        #region Error Messages

        /// <summary>
        /// An error with no code from the service (a failure on the device).
        /// </summary>
        public static Task<PopupDialogResult> Error(PageType callerPageType = PageType.NotSpecified)
        {
            return Error(Int32.MinValue, Int32.MinValue, callerPageType);
        }

        /// <summary>
        /// The error popup. Its text is the message ErrorMessageHelper finds for the codes (most
        /// specific first, for the page) followed by the codes; Int32.MinValue means "no code".
        /// The service's own description is not shown: the text comes from the app's resources.
        /// </summary>
        public static Task<PopupDialogResult> Error(int errorCode, int statusCode, PageType pagetype, List<ServiceProviderError> errorDetail = null, string errorDescription = null)
        {
            string message = ErrorMessageHelper.GetErrorMessage(errorCode, statusCode, pagetype, errorDetail);

            return ShowDialogAsync(ErrorMessages.General_ErrorMessage_Title, message, null, ErrorMessages.Button_OK);
        }

        /// <summary>
        /// The short code an error popup shows: "RC-" and the full code (ErrorMessageHelper) for
        /// an answer from the service, "UE-" and the page for a failure with no code.
        /// </summary>
        public static string GetSimplifiedErrorCode(int errorCode, int statusCode, int pageType, List<ServiceProviderError> detail = null)
        {
            if (errorCode == Int32.MinValue && statusCode == Int32.MinValue)
            {
                return $"{PopupErrorCode.UNHANDLED_EXCEPTION}-{pageType}";
            }

            return $"{PopupErrorCode.RETURN_CODE}-{ErrorMessageHelper.GetFullErrorCode(errorCode, statusCode, pageType, detail)}";
        }

        #endregion Error Messages

        #region Connection Messages

        /// <summary>
        /// The device has no connection.
        /// </summary>
        public static Task ConnectionError()
        {
            return ShowMessage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.ConnectionErrorMessage);
        }

        /// <summary>
        /// The request timed out.
        /// </summary>
        public static Task ConnectionTimeout()
        {
            return ShowMessage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.General_ConnectionErrorMessage);
        }

        /// <summary>
        /// The request failed on the way to the server.
        /// </summary>
        public static Task ConnectionIssue()
        {
            return ShowMessage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.General_ConnectionErrorMessage);
        }

        /// <summary>
        /// The server could not be reached to create or validate an order.
        /// </summary>
        public static Task ConnectionIssueOrderCreateOrValidate()
        {
            return ShowMessage(ErrorMessages.General_ErrorMessage_Title, ErrorMessages.General_ConnectionErrorMessage_OrderCreateOrValidate);
        }

        #endregion Connection Messages

        #region Success Messages

        public static Task ChangePasswordSuccess()
        {
            return ShowMessage(ChangePasswordPage.PageTitle, ChangePasswordPage.UpdateSuccessMessage);
        }

        public static Task ProfileUpdateSuccess()
        {
            return ShowMessage(EditProfilePage.PageTitle, EditProfilePage.UpdateSuccessMessage);
        }

        public static Task ResetPasswordSuccess()
        {
            return ShowMessage(ResetPasswordPage.PageTitle, ResetPasswordPage.UpdateSuccessMessage);
        }

        #endregion Success Messages

        #region Messages

        /// <summary>
        /// A message with an OK button and, when given, the error code it stands for.
        /// </summary>
        public static Task ShowMessage(string title, string message, string errorCode = null)
        {
            return ShowDialogAsync(title, message, errorCode, ErrorMessages.Button_OK);
        }

        /// <summary>
        /// A message whose button (OK when no text is given) runs <paramref name="onOk"/> once the
        /// popup has gone.
        /// </summary>
        public static async Task ShowMessage(string title, string message, Action onOk, string errorCode, string buttonText)
        {
            await ShowDialogAsync(title, message, errorCode, buttonText ?? ErrorMessages.Button_OK);

            onOk?.Invoke();
        }

        /// <summary>
        /// As above, with an asynchronous action, which the task waits for.
        /// </summary>
        public static async Task ShowMessage(string title, string message, Func<Task> onOk, string errorCode, string buttonText)
        {
            await ShowDialogAsync(title, message, errorCode, buttonText ?? ErrorMessages.Button_OK);

            if (onOk != null)
            {
                await onOk();
            }
        }

        /// <summary>
        /// A question with an ok and a cancel button; the popup runs the action of the button
        /// pressed.
        /// </summary>
        public static Task<PopupDialogResult> ShowOkCancelMessageAsync(string title, string message, string ok, string cancel, Action positive = null, Action negative = null)
        {
            return new OkCancelPopupPage(title, message, ok, cancel, positive, negative).ShowDialogAsync();
        }

        /// <summary>
        /// As above, with asynchronous actions.
        /// </summary>
        public static Task<PopupDialogResult> ShowOkCancelMessageAsync(string title, string message, string ok, string cancel, Func<Task> positive, Func<Task> negative = null)
        {
            return new OkCancelPopupPage(title, message, ok, cancel, positive, negative).ShowDialogAsync();
        }

        /// <summary>
        /// As above, with the named image over the title.
        /// </summary>
        public static Task<PopupDialogResult> ShowOkCancelMessageAsync(string image, string title, string message, string ok, string cancel, Action positive, Action negative)
        {
            return new OkCancelPopupPage(image, title, message, ok, cancel, positive, negative).ShowDialogAsync();
        }

        #endregion Messages

        #region Private Methods

        /// <summary>
        /// The one-button popup (DefaultPopupPage's third text is its cancel button, so none is
        /// given); an error code, when there is one, is shown on its own line under the message.
        /// </summary>
        private static Task<PopupDialogResult> ShowDialogAsync(string title, string message, string errorCode, string okButtonText)
        {
            string text = String.IsNullOrEmpty(errorCode) ? message : message + Environment.NewLine + errorCode;
            return new DefaultPopupPage(title, text, String.Empty, okButtonText).ShowDialogAsync();
        }

        #endregion Private Methods
    }

    #endregion PopupMessage
}
