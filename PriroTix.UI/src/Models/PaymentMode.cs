/*
 * Wraps an AppPaymentType and displays it by looking up the enum member's name as a key in the
 * OrderSuccessPage localized strings.
 */
using System;
using PriroTix.AppResources;
namespace PriroTix.UI.Models
{
    public class PaymentMode
    {
        public AppPaymentType Mode { get; set; }
        public override string ToString()
        {
            var strId = Enum.GetName(typeof(AppPaymentType), Mode);
            return OrderSuccessPage.ResourceManager.GetString(strId);
        }
    }
}
