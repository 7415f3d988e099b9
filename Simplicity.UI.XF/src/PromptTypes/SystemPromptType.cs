namespace Simplicity.UI.XF.PromptTypes
{
    /// <summary>
    /// Detail of a prompt raised by the operating system, reported with analytics popup events.
    /// </summary>
    public enum SystemPromptType
    {
        TrackingRequest
    }
}
