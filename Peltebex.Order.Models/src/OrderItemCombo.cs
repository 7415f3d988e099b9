/*
 * Models the combo attached to an order item: promotion fields and bundled price sit in a base,
 * the chosen items in a generic layer, and a plain form uses OrderItem and OrderOption. The
 * generic layer turns itself into the plain form by copying the base fields and converting each
 * item through ToOrderItem, and reports the chosen products as the items' ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderItemCombo : OrderItemCombo<OrderItem, OrderOption>
    {        
        public OrderItemCombo() { }
    }

    [Serializable]
    [DataContract]
    public class OrderItemCombo<TOrderItem, TOrderOption> : OrderItemComboBase where TOrderItem : OrderItemBase
    {
        [DataMember]
        public List<TOrderItem> Items { get; set; }

        /// <summary>
        /// Ids follow list order, an id chosen twice appears twice, and a null Items gives an empty
        /// array.
        /// </summary>
        public string[] GetProductsChosen()
        {
            var modChosen = new List<string>();
          
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    modChosen.Add(item.Id);
                }
            }
            return modChosen.ToArray();
        }

        /// <summary>
        /// Depth-first list of option ids, each before its nested ids; null input gives an empty
        /// list.
        /// </summary>
        List<string> GetModifiersChosen(List<OrderOption> Options)
        {
            var modChosen = new List<string>();

            if (Options != null)
            {
                foreach (var option in Options)
                {
                    modChosen.Add(option.Id);

                    if (option.Options != null) modChosen.AddRange(GetModifiersChosen(option.Options));
                }
            }

            return modChosen;
        }

        /// <summary>
        /// Returns null for a null combo. PromotionName and SortOrder are copied even though
        /// serialization ignores them, and Items stays null rather than empty when the source has
        /// none.
        /// </summary>
        public static implicit operator OrderItemCombo(OrderItemCombo<TOrderItem, TOrderOption> combo)
        {
            OrderItemCombo orderItemCombo = null;

            if (combo != null)
            {
                orderItemCombo = new OrderItemCombo
                {
                    BundledPrice = combo.BundledPrice,
                    PromotionId = combo.PromotionId,
                    PromotionName = combo.PromotionName,
                    PromotionTypeId = combo.PromotionTypeId,
                    SortOrder = combo.SortOrder
                };

                if (combo.Items != null)
                {
                    orderItemCombo.Items = new List<OrderItem>();
                    foreach (var tItem in combo.Items)
                    {
                        var item = tItem.ToOrderItem();
                        orderItemCombo.Items.Add(item);
                    }
                }
            }

            return orderItemCombo;
        }
    }    

    [Serializable]
    [DataContract]
    public class OrderItemComboBase
    {
        [DataMember]
        public string PromotionId { get; set; }

        [DataMember]
        public decimal BundledPrice { get; set; } = decimal.Zero;

        /// <summary>
        /// Not serialized, so it is lost across a data-contract round trip and survives only
        /// in-memory conversion.
        /// </summary>
        [IgnoreDataMember]
        public string PromotionName { get; set; }

        [DataMember]
        public string PromotionTypeId { get; set; }

        [DataMember]
        public string ModifierGroupId { get; set; }

        public MenuComboType PromotionType
        {
            get
            {
                var type = MenuComboType.Unknown;

                // Invalid or undefined ids leave Unknown instead of throwing.
                if (int.TryParse(PromotionTypeId, out int value) && Enum.IsDefined(typeof(MenuComboType), value))
                {
                    type = (MenuComboType)value;
                }

                return type;
            }
        }

        [IgnoreDataMember]
        public int SortOrder { get; set; }

        public OrderItemComboBase() { }
    }
}
