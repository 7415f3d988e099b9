/*
 * Carries a popup's outcome: a nullable result flag plus customer name data.
 */
using PriroTix.UI.ViewModels;

namespace Simplicity.UI.XF.Popup
{
    public class CustomerNameUpdateResult
    {
        public bool? Result { get; set; }
        public CustomerNameModel CustomerName { get; set; }
    }
}
