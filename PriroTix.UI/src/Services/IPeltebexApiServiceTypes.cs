/*
 * Account request payloads for registration, forgotten password, username and password change;
 * each class adds public string fields to its EncryptedTimestamp base.
 */
using Xamarin.Essentials;
using PriroTix.AppResources;

namespace PriroTix.UI.Services
{
    public class RegisterCredentials : EncryptedTimestamp
    {
        public string Email;
        public string Password;
    }

    public class ForgottenPasswordCredentials : EncryptedTimestamp
    {
        public string Email;
    }

    public class EncryptedUsername : EncryptedTimestamp
    {
        public string UserName;
    }

    public class EncryptedPasswordChange : EncryptedTimestamp
    {
        public string OldPassword;
        public string NewPassword;
    }
}
