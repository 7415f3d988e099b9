/*
 * Chooses between Triple DES and AES-256; TripleDES is zero, so it is the default.
 */
namespace PriroTix.UI.Core
{
    public enum EncryptionAlgorithm
    {
        TripleDES,
        AES256
    }
}
