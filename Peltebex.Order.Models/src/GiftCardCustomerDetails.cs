using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Customer fields of a gift card order; CorporateGiftCardBillingDetails builds on it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GiftCardCustomerDetails
    {
    }
}
