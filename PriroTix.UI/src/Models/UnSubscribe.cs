/*
 * Request naming a RequestRSN and a list of channels to unsubscribe from.
 */
using System.Collections.Generic;

namespace PriroTix.UI.Models
{
    public class UnSubscribe
    {
        public string RequestRSN { get; set; }
        public List<string> Channels { get; set; }
    }
}
