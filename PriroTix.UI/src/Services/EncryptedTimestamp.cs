namespace PriroTix.UI.Services
{
    /// <summary>
    /// Base of the bodies that carry the client time stamp of their request (Unix seconds), so the
    /// service can refuse a replayed body.
    /// </summary>
    public class EncryptedTimestamp
    {
        public string Timestamp;
    }

    /// <summary>
    /// Sign-in body: user name, password and time stamp.
    /// </summary>
    public class EncryptedCredentials : EncryptedUsername
    {
        public string Password;
    }
}
