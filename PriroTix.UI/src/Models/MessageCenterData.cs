/*
 * A message name paired with an untyped data payload object.
 */
namespace PriroTix.UI.Models
{
    public class MessageCenterData
    {
        public string Message { get; set; }
        public object Data { get; set; }
    }
}
