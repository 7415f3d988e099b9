/*
 * Routes to the platform effect registered as PriroTix.UI.EntryLineColorEffect and holds no
 * settings of its own.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    public class EntryLineColorEffect : RoutingEffect
    {
        public EntryLineColorEffect() : base("PriroTix.UI.EntryLineColorEffect")
        {
        }
    }
}
