/*
 * Picker subclass whose OnItemSelected raises ItemSelected with the chosen PickupTime; with no
 * subscribers the call does nothing.
 */
using PriroTix.UI.Models;
using Simplicity.UI.XF;

namespace PriroTix.UI.CustomRenderers
{
    public class OrdersTimePicker : Picker
    {
        public event System.Action<PickupTime> ItemSelected;

        public void OnItemSelected(PickupTime selectedPickupTime)
        {
            ItemSelected?.Invoke(selectedPickupTime);
        }
    }
}
