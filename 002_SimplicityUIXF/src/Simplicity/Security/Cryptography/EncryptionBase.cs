using System;
using System.Security.Cryptography;
using System.Text;

namespace Simplicity.Security.Cryptography
{
    /// <summary>
    /// Encryption helpers.
    /// </summary>
    public static class EncryptionBase
    {
        /// <summary>
        /// Decrypts Base64 cipher text to UTF-8 text with the given key.
        /// </summary>
        /// <exception cref="CryptographicException">The key is missing or does not fit the data.</exception>
        public static string Decrypt(EncryptionKeyConfiguration key, string cipherText)
        {
            if (string.IsNullOrEmpty(key?.Key) || string.IsNullOrEmpty(key.IV))
                throw new CryptographicException("No key to decrypt with.");

            switch (key.EncryptionAlgorithm)
            {
                case EncryptionAlgorithm.EventSecretKey:
                    using (var aes = Aes.Create())
                    {
                        aes.KeySize = 256;
                        aes.Mode = CipherMode.CBC;
                        aes.Padding = PaddingMode.PKCS7;
                        aes.Key = Convert.FromBase64String(key.Key);
                        aes.IV = Convert.FromBase64String(key.IV);

                        using (var decryptor = aes.CreateDecryptor())
                        {
                            var cipherBytes = Convert.FromBase64String(cipherText);
                            var plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                            return Encoding.UTF8.GetString(plainBytes);
                        }
                    }
                default:
                    throw new CryptographicException($"Unknown algorithm {key.EncryptionAlgorithm}.");
            }
        }
    }
}
