/*
 * Derives a picker type from Simplicity.UI.XF.Picker, adding only a parameterless constructor that
 * forwards to the base one.
 */
using Simplicity.UI.XF;
using Xamarin.Forms;
using Peltebex.NornenorSettings.Models;

namespace PriroTix.UI.CustomRenderers
{
    public class OrdersPicker : Simplicity.UI.XF.Picker
    {
        public OrdersPicker() : base()
        {
        }
    }
}
