/*
 * Plain named values with no explicit numbers, so each one's number is its position and inserting
 * or reordering members shifts the numbers after it.
 */
namespace Simplicity.UI.XF.PromptTypes
{
    /// <summary>
    /// Detail of a general prompt, reported with analytics popup events.
    /// </summary>
    public enum GeneralPromptType
    {
        /// <summary>
        /// Zero, so an unset field of this type reads as General.
        /// </summary>
        General,
        Business_Logic,
        CancelNornenor,
        Confirmation,
        Danger,
        Error,
        ErrorMessage,
        Error_Message,
        GeneralError,
        Info,
        Logout,
        Neutral,
        NoCurrentRestaurant,
        Ok,
        Onload,
        Other,
        RegistrationBackPopup_Back,
        RemoveFavouritesPopup,
        RestaurantConfirm,
        ServiceUnavailable,
        Status,
        SuccessMessage,
        VersionUpgradeOptional
    }
}
