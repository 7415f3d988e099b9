using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// The order part of a GiftCardOrderRequestData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GiftCardOrder
    {
    }
}
