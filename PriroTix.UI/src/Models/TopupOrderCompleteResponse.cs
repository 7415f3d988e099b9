/*
 * Result of completing a top-up order: a Url and a ValidTo value, both as text.
 */
namespace PriroTix.UI.Models
{
    public class TopupOrderCompleteResponse
    { 
        public string Url { get; set; }
        public string ValidTo { get; set; }
    }
}
