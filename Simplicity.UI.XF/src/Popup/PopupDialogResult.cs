namespace Simplicity.UI.XF.Popup
{
    /// <summary>
    /// The answer a popup dialog completes with. Several names stand for one answer, so a popup
    /// and its caller may each use the name that reads best for their buttons: the confirming
    /// button of any popup is <see cref="Ok"/>, its declining button <see cref="Cancel"/>.
    /// </summary>
    public enum PopupDialogResult
    {
        /// <summary>
        /// Declined, or closed before an answer was given.
        /// </summary>
        Cancel = 0,
        Cancelled = Cancel,
        Negative = Cancel,
        No = Cancel,
        Secondary = Cancel,

        /// <summary>
        /// Confirmed.
        /// </summary>
        Ok = 1,
        OK = Ok,
        OKButton = Ok,
        Positive = Ok,
        Positve = Ok,
        PrimaryButton = Ok,
        Yes = Ok,
        Confirmed = Ok,
        AccepResult = Ok,

        /// <summary>
        /// The middle answer of a three-button popup.
        /// </summary>
        Neutral = 2,

        /// <summary>
        /// Closed with the popup's close control.
        /// </summary>
        Close = 3,
        Dismiss = Close,

        /// <summary>
        /// The popup's own extra action.
        /// </summary>
        Action1 = 4
    }
}
