namespace Simplicity.UI.XF.PromptTypes
{
    /// <summary>
    /// Kind of prompt shown to the user, reported with analytics popup events.
    /// </summary>
    public enum PromptType
    {
        General,
        Alert,
        Allow,
        Custom,
        Error,
        EventOccurred,
        Explanation,
        GeneralMessage,
        Information,
        Message,
        Modal,
        Popup,
        PopupDialog,
        PopupMessage,
        Prompt,
        Specific,
        System,
        Warning,
        YesNoPrompt
    }
}
