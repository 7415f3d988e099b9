namespace Simplicity.Security.Cryptography
{
    /// <summary>
    /// A key to encrypt or decrypt data with. Plain fields and properties, so it reads from and
    /// writes to XML and JSON settings.
    /// </summary>
    public class EncryptionKeyConfiguration
    {
        /// <summary>
        /// The algorithm the key is for.
        /// </summary>
        public EncryptionAlgorithm EncryptionAlgorithm { get; set; }

        /// <summary>
        /// The key, Base64 encoded.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The initialisation vector, Base64 encoded.
        /// </summary>
        public string IV { get; set; }
    }
}
