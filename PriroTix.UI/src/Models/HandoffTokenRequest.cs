/*
 * Pairs a profile id with a trust id to request a handoff token.
 */
namespace PriroTix.UI.Models
{
    public class HandoffTokenRequest
    {
        public string ProfileID { get; set; }

        public string TrustID { get; set; }
    }
}
