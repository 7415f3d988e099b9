/*
 * Access token result: the token, its type and expiry, and the profile id it belongs to.
 */
using System;

namespace PriroTix.UI.Models
{
    public class OAuthTokenResponse
    {
        public string Token { get; set; }

        public DateTime TokenExpiry { get; set; }

        public string TokenType { get; set; }

        public string ProfileID { get; set; }
    }
}
