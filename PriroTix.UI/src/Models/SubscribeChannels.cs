/*
 * Picks a subscription channel, which is email, SMS or push, or All for every channel.
 */
namespace PriroTix.UI.Models
{
    public enum SubscribeChannels
    {
        Email,
        SMS,
        Push,
        All
    }
}
