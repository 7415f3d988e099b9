namespace PriroTix.UI.Models
{
    /// <summary>
    /// The visual state of an input frame: normal, focused, in error (with or without focus) or
    /// disabled.
    /// </summary>
    public enum VisualStates
    {
        Normal,
        Focused,
        Error,
        ErrorFocused,
        Disabled
    }
}
