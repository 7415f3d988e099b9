using System.Security.Cryptography;

namespace Simplicity.Security.Cryptography
{
    /// <summary>
    /// Encryption helpers. The app's settings ship as plain XML; encrypted settings hide the app's
    /// own data, so they are not decoded here: a call to <see cref="Decrypt"/> is refused and the
    /// caller (FileReader) treats the file as unreadable.
    /// </summary>
    public static class EncryptionBase
    {
        /// <summary>
        /// Refuses to decrypt: encrypted settings are not read.
        /// </summary>
        /// <exception cref="CryptographicException">Always.</exception>
        public static string Decrypt(EncryptionKeyConfiguration key, string cipherText)
        {
            throw new CryptographicException($"Encrypted data ({key?.EncryptionAlgorithm}) is not read; the settings file is plain XML.");
        }
    }
}
