/*
 * Handles web URIs that a payment or checkout flow lands on by mapping the end of the URI path to
 * in-app navigation. ShouldRedirectToApp decides whether a URI belongs to the app, and
 * RedirectToPage then picks a route. Confirmation URIs open the order confirmation page using an
 * order value read from the query string. Cart, payment and top-up URIs navigate back and then
 * call ShowPaymentError, which reads status codes from the query and shows a popup built from
 * localized error resources.
 */
using System;
using System.Collections.Generic;

using PriroTix.UI.Models;
using PriroTix.UI.Core;
using PriroTix.UI.Services;
using Simplicity.UI.XF.Helpers;
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Query parsing comes from the inherited GetParameterValues, which returns a dictionary
    /// holding the requested keys.
    /// </summary>
    public class RedirectHelper : BaseRedirectHelper
    {
        #region Public Methods

        public static Boolean ShouldRedirectToApp(System.Uri uri)
        {
            // Matching here uses LocalPath as given, with no lowercasing, and a case-sensitive
            // EndsWith.
            string relativePath = uri.LocalPath;

            // A path is claimed when it ends with any one of the nine known redirect suffixes; the
            // query string is not part of LocalPath, so it plays no part in this test.
            if (relativePath.EndsWith(RedirectPath.ORDER_CONFIRMATION_EGIFT) ||
                relativePath.EndsWith(RedirectPath.ORDER_CONFIRMATION) ||
                relativePath.EndsWith(RedirectPath.ORDER_CONFIRM) ||
                relativePath.EndsWith(RedirectPath.ORDER_CONFIRM_APP) ||
                relativePath.EndsWith(RedirectPath.ORDER_GUEST_CHECKOUT) ||
                relativePath.EndsWith(RedirectPath.ORDER_GUEST_CHECKOUT_APP) ||
                relativePath.EndsWith(RedirectPath.CART_SUMMARY) ||
                relativePath.EndsWith(RedirectPath.CUSTOM_ERROR) ||
                relativePath.EndsWith(RedirectPath.TOPUP))
            {
                return true;
            }

            return false;
        }

        public static void RedirectToPage(System.Uri uri)
        {
            // Lowercased before matching, so the comparisons below run against the lowercase path.
            string relativePath = uri.LocalPath.ToLower();

            // Branch order matters because EndsWith can match more than one suffix; the first
            // match wins. A path ending with the e-gift confirmation suffix causes no navigation
            // here.
            if (relativePath.EndsWith(RedirectPath.ORDER_CONFIRMATION_EGIFT))
            {
            }
            else if (relativePath.EndsWith(RedirectPath.ORDER_CONFIRMATION))
            {
                // Only the non-e-gift confirmation reaches this branch.
                RedirectToOrderConfirmation(uri);
            }
            else if (relativePath.EndsWith(RedirectPath.ORDER_GUEST_CHECKOUT) ||
                relativePath.EndsWith(RedirectPath.ORDER_GUEST_CHECKOUT_APP) ||
                relativePath.EndsWith(RedirectPath.ORDER_CONFIRM) ||
                relativePath.EndsWith(RedirectPath.ORDER_CONFIRM_APP))
            {
                // Both guest checkout variants and both confirm variants return one page to the
                // payment screen.
                GoBackToPaymentPage(uri);
            }
            else if (relativePath.EndsWith(RedirectPath.CART_SUMMARY))
            {
                // A cart summary path pops three pages before any error popup is shown.
                GoBackToCart(uri);
            }
            else if (relativePath.EndsWith(RedirectPath.CUSTOM_ERROR))
            {
            }
            else if (relativePath.EndsWith(RedirectPath.TOPUP))
            {
                // Paths ending with the custom error suffix fall into the empty branch above; only
                // the top-up suffix reaches this one.
                GoBackToTopUp(uri);
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Navigates only when the query carries a non-empty ORDER_RSN value. That value is passed
        /// to the confirmation page, and the navigation is recorded in analytics before it happens.
        /// </summary>
        private static void RedirectToOrderConfirmation(Uri uri)
        {
            Dictionary<string, string> returnedValues = GetParameterValues(uri.Query, new List<string> { RedirectParameterKey.ORDER_RSN });

            returnedValues.TryGetValue(RedirectParameterKey.ORDER_RSN, out string rsn);
            if (!string.IsNullOrEmpty(rsn))
            {
                AnalyticsServiceHelper.TrackNavigation(PageType.OrderConfirmation);
                NavigationHelper.GoTo(PageType.OrderConfirmation, rsn);
            }
        }

        /// <summary>
        /// Builds the popup from the query. A payment status takes precedence over an order status,
        /// and a detail error switches to the service-provider error popup. With no status value
        /// present, orderError stays null and nothing is shown.
        /// </summary>
        private static void ShowPaymentError(Uri uri)
        {
            Dictionary<string, string> returnedValues = GetParameterValues(uri.Query, new List<string> { RedirectParameterKey.ORDER_DETAIL_ERROR, RedirectParameterKey.ORDER_STATUS, RedirectParameterKey.ORDER_PAYMENT_STATUS });
            if (returnedValues != null && returnedValues.Count > 0)
            {
                OrderError orderError = null;
                var errorCode = string.Empty;

                // Payment step
                returnedValues.TryGetValue(RedirectParameterKey.ORDER_PAYMENT_STATUS, out string paymentStatus);

                // Order completion step
                returnedValues.TryGetValue(RedirectParameterKey.ORDER_STATUS, out string orderStatus);

                returnedValues.TryGetValue(RedirectParameterKey.ORDER_DETAIL_ERROR, out string detailError);

                // Example: a payment status of "05" gives an errorCode of "PC-05", using the enum
                // member's name as the prefix, and resource lookups use the raw "05".
                if (!string.IsNullOrEmpty(paymentStatus))
                {
                    var source = OrderErrorTypeCode.PC.ToString();
                    orderError = GetPaymentErrorMessage(paymentStatus);
                    errorCode = source + "-" + paymentStatus;
                }
                else if (!string.IsNullOrEmpty(orderStatus))
                {
                    var source = OrderErrorTypeCode.OC.ToString();
                    orderError = GetOrderStatusError(orderStatus);
                    errorCode = source + "-" + orderStatus;
                }

                if (orderError != null)
                {
                    // A detail error replaces the title and message popup with PopupMessage.Error,
                    // which receives the detail code wrapped as a single ServiceProviderError.
                    if (!string.IsNullOrEmpty(detailError))
                    {
                        var errors = new List<ServiceProviderError>();

                        var error1 = new ServiceProviderError();
                        error1.Code = detailError;
                        errors.Add(error1);

                        // statusCode becomes 0 when orderStatus is missing or not numeric, for
                        // example when the error came from a payment status.
                        Int32.TryParse(orderStatus, out int statusCode);
                        PopupMessage.Error(statusCode, 200, PageType.OrderPayment, errors);
                    }
                    else
                    {
                        AnalyticsHelper.TrackPopup(Simplicity.UI.XF.PromptTypes.PromptType.General, Simplicity.UI.XF.PromptTypes.GeneralPromptType.Error);
                        // The errorCode is passed along so the user sees the prefixed code with
                        // the localized title and message.
                        PopupMessage.ShowMessage(orderError.Title, orderError.Message, errorCode);
                    }
                }
            }
        }

        private static void GoBackToCart(Uri uri)
        {
            // Three GoBack calls in a row leave the navigation stack three pages shallower; the
            // popup is shown only after all of them.
            NavigationHelper.GoBack(false);
            NavigationHelper.GoBack(false);
            NavigationHelper.GoBack(false);
            ShowPaymentError(uri);
        }

        private static void GoBackToPaymentPage(Uri uri)
        {
            // The message goes out before navigating back, so subscribers to
            // "PAYMENT_PROCESS_COMPLETE" receive it while the payment flow page is still on the
            // stack.
            MessagingCenter.Send(MessagingHelper.MsgObj, "PAYMENT_PROCESS_COMPLETE");
            NavigationHelper.GoBack(false);
            ShowPaymentError(uri);
        }

        private static void GoBackToTopUp(Uri uri)
        {
            // Pops one page, then reports any error from the query.
            NavigationHelper.GoBack(false);
            ShowPaymentError(uri);
        }

        /// <summary>
        /// Looks up a code-specific title and message and falls back to the defaults separately for
        /// each. Example: code "51" first tries "Payment_Error_Title_ResponseCode_51" and
        /// "Payment_Error_ResponseCode_51". ResourceManager.GetString returns null for an unknown
        /// key, which the IsNullOrEmpty checks treat as missing.
        /// </summary>
        private static OrderError GetPaymentErrorMessage(string errorCode)
        {
            string title = AppResources.ErrorMessages.ResourceManager.GetString("Payment_Error_Title_ResponseCode_" + errorCode);
            if (string.IsNullOrEmpty(title))
            {
                title = AppResources.ErrorMessages.ResourceManager.GetString("Payment_Error_Title_Default");
            }

            string message = AppResources.ErrorMessages.ResourceManager.GetString("Payment_Error_ResponseCode_" + errorCode);
            if (string.IsNullOrEmpty(message))
            {
                // The default message is a format string, and the raw code is inserted as argument
                // {0}.
                message = string.Format(AppResources.ErrorMessages.ResourceManager.GetString("Payment_Error_Default"), errorCode);
            }

            return new OrderError
            {
                Title = title,
                Message = message
            };
        }

        /// <summary>
        /// Uses the same fallback pattern as GetPaymentErrorMessage, but with the
        /// "OrderCompletion_Error" key family.
        /// </summary>
        private static OrderError GetOrderStatusError(string errorCode)
        {
            string title = AppResources.ErrorMessages.ResourceManager.GetString("OrderCompletion_Error_Title_" + errorCode);
            if (string.IsNullOrEmpty(title))
            {
                title = AppResources.ErrorMessages.ResourceManager.GetString("OrderCompletion_Error_Title_Default");
            }

            string message = AppResources.ErrorMessages.ResourceManager.GetString("OrderCompletion_Error_" + errorCode);
            if (string.IsNullOrEmpty(message))
            {
                message = string.Format(AppResources.ErrorMessages.ResourceManager.GetString("OrderCompletion_Error_Default"), errorCode);
            }

            return new OrderError
            {
                Title = title,
                Message = message
            };
        }

        #endregion Private Methods
    }

    /// <summary>
    /// A plain title and message pair that ShowPaymentError passes to PopupMessage.ShowMessage.
    /// </summary>
    public class OrderError
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
