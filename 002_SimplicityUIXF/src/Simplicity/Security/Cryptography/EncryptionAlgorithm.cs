namespace Simplicity.Security.Cryptography
{
    /// <summary>
    /// How data is encrypted.
    /// </summary>
    public enum EncryptionAlgorithm
    {
        /// <summary>
        /// AES-256 in CBC mode with PKCS7 padding, keyed by the key and IV of the
        /// <see cref="EncryptionKeyConfiguration"/>.
        /// </summary>
        EventSecretKey
    }
}
