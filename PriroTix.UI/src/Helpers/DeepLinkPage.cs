/*
 * Result of link parsing: the target page plus up to two arguments.
 */
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    public class DeepLinkPage
    {
        public PageType Page { get; set; }
        public string Parameter1 { get; set; }
        public string Parameter2 { get; set; }
    }
}
