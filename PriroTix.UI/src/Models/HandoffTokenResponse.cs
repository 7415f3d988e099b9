/*
 * Transfer token returned for a handoff, with its expiry time.
 */
using System;

namespace PriroTix.UI.Models
{
    public class HandoffTokenResponse
    {
        public DateTime TokenExpiry { get; set; }

        public string TransferToken { get; set; }
    }
}
