/*
 * Fixes the generic OrderRequest to OrderItem and OrderOption, so callers can name the type
 * without type arguments.
 */
using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderRequest : OrderRequest<OrderItem, OrderOption> { }
}
