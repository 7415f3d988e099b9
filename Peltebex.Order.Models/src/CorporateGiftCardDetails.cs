using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// One line of a corporate gift card order.
    /// </summary>
    [Serializable]
    [DataContract]
    public class CorporateGiftCardDetails
    {
    }
}
