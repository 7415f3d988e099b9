namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// API error codes; a response's ErrorCode of 0 means the call succeeded.
    /// </summary>
    public enum Errors
    {
        Success = 0
    }
}
