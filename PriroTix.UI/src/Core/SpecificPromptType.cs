/*
 * Names the specific prompts the app can raise: connection failures, success notices, rating,
 * stock, forced upgrade, tracking, push permission and order-detail edits.
 */
namespace PriroTix.UI.Core
{
    public enum SpecificPromptType
    {
        InternetConnectivityIssue,
        ConnectionIssueOrderCreateOrValidate,
        ProfileUpdatedSuccess,
        ResetPasswordSuccess,
        ChangePasswordSuccess,
        RateApp,
        OutOfStock,
        VersionUpgradeMandatory,
        AppTracking,
        PushNotification,
        ModifyOrderDetailsName,
        ModifyOrderDetailsMobile,
    }
}
