namespace Simplicity.Security.Cryptography
{
    /// <summary>
    /// How data is encrypted.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>
        /// The algorithm the app's settings name (FileReader).
        /// </summary>
        EventSecretKey
    }
}
