/*
 * Models an ordered product with its nested options and an optional combo, and computes its price
 * and energy. OrderItemBase holds the shared identity, quantity, price and nutrition fields and
 * turns any item into a plain OrderItem by creating one and letting the overridable copy step fill
 * it. The generic item adds typed options and combo and copies those as well. Option trees are
 * walked depth first to give flat lists of options or their ids.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Simplicity;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class OrderItem : OrderItem<OrderOption, OrderItem>
    {
        public OrderItem() { }
    }

    /// <summary>
    /// The option and combo item types vary so that history and favourite items can add
    /// availability fields while sharing flattening, pricing and copying.
    /// </summary>
    [Serializable]
    [DataContract]
    public class OrderItem<TOrderOption, TOrderComboItemType> : OrderItemBase
        where TOrderOption : OrderOption
        where TOrderComboItemType : OrderItemBase
    {
        [DataMember]
        public List<TOrderOption> Options { get; set; }

        [DataMember]
        public OrderItemCombo<TOrderComboItemType, TOrderOption> Combo { get; set; }

        public OrderItem() { }

        /// <summary>
        /// Pre-order walk: each option comes before its sub-options, so top options A (holding B,
        /// which holds C) and D give A, B, C, D. Returns an empty list when Options is null; the
        /// entries are the same objects, not copies.
        /// </summary>
        public List<OrderOption> GetFlattenedOptionsList()
        {
            var flattenedOptions = new List<OrderOption>();

            if (Options != null)
            {
                foreach (var option in Options)
                {
                    flattenedOptions.Add(option);
                    if (option.Options != null) flattenedOptions.AddRange(GetFlattenedOptionsList(option.Options));
                }
            }

            return flattenedOptions;
        }

        /// <summary>
        /// Recursive helper typed on the base OrderOption, since nested Options lists are
        /// List&lt;OrderOption&gt;; its parameter hides the Options property here.
        /// </summary>
        List<OrderOption> GetFlattenedOptionsList(List<OrderOption> Options)
        {
            var flattenedOptions = new List<OrderOption>();

            if (Options != null)
            {
                foreach (var option in Options)
                {
                    flattenedOptions.Add(option);
                    if (option.Options != null) flattenedOptions.AddRange(GetFlattenedOptionsList(option.Options));
                }
            }

            return flattenedOptions;
        }

        /// <summary>
        /// Same order as GetFlattenedOptionsList but collects Id values; duplicate and null ids are
        /// kept.
        /// </summary>
        public List<string> GetFlattenedOptionsIds()
        {
            var idList = new List<string>();

            if (Options != null)
            {
                foreach (var option in Options)
                {
                    idList.Add(option.Id);
                    if (option.Options != null) idList.AddRange(GetFlattenedOptionsIds(option.Options));
                }
            }

            return idList;
        }

        List<string> GetFlattenedOptionsIds(List<OrderOption> Options)
        {
            var idList = new List<string>();

            if (Options != null)
            {
                foreach (var option in Options)
                {
                    idList.Add(option.Id);
                    if (option.Options != null) idList.AddRange(GetFlattenedOptionsIds(option.Options));
                }
            }

            return idList;
        }

        /// <summary>
        /// Unit price is the unit subtotal plus the combo's bundled price plus, for each combo
        /// item, upcharge times its quantity. For example, subtotal 5.00, bundled 2.00 and one item
        /// with upcharge 0.50 and quantity 2 give 8.00; with Quantity 3 the total is 24.00. Combo
        /// item energy comes from their SubtotalNutrition.
        /// </summary>
        public override OrderItemPriceNutrition CalculatePriceAndNutrition()
        {
            var priceAndNutrition = new OrderItemPriceNutrition();
            priceAndNutrition.UnitNutrition.Energy += UnitSubtotalNutrition.Energy;
            priceAndNutrition.UnitPrice += UnitSubtotal;

            if (Combo != null)
            {
                priceAndNutrition.UnitPrice += Combo.BundledPrice;
                foreach (var item in Combo.Items)
                {
                    priceAndNutrition.UnitNutrition.Energy += item.SubtotalNutrition.Energy;
                    priceAndNutrition.UnitPrice += (item.Upcharge * item.Quantity);
                }
            }

            // Totals scale by Quantity, so a zero quantity gives zero totals while the unit
            // figures remain.
            priceAndNutrition.TotalNutrition.Energy = priceAndNutrition.UnitNutrition.Energy * Quantity;
            priceAndNutrition.TotalPrice = priceAndNutrition.UnitPrice * Quantity;

            return priceAndNutrition;
        }

        /// <summary>
        /// Options go into a new list, so the target's list is separate, though the option objects
        /// are shared.
        /// </summary>
        internal override void CopyToOrderItem(OrderItem item)
        {
            base.CopyToOrderItem(item);
            if (Options != null)
            {
                item.Options = new List<OrderOption>();
                item.Options.AddRange(Options);
            }
            // A null combo stays null.
            item.Combo = (OrderItemCombo)Combo;
        }
    }

    /// <summary>
    /// Monetary fields start at zero and nutrition objects are created by initializers when an item
    /// is built through a constructor.
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class OrderItemBase
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public int Quantity { get; set; }

        [DataMember]
        public decimal Price { get; set; } = decimal.Zero;

        [DataMember]
        public decimal UnitPrice { get; set; } = decimal.Zero;

        [DataMember]
        public decimal UnitSubtotal { get; set; } = decimal.Zero;

        [DataMember]
        public decimal Subtotal { get; set; } = decimal.Zero;

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public string BuildTypeId { get; set; }

        /// <summary>
        /// Not serialized; a null, non-numeric or undefined BuildTypeId gives Unknown.
        /// </summary>
        public BuildType BuildType
        {
            get
            {
                var buildType = BuildType.Unknown;

                if (int.TryParse(BuildTypeId, out int value) && Enum.IsDefined(typeof(BuildType), value))
                {
                    buildType = (BuildType)value;
                }

                return buildType;
            }
        }

        [DataMember]
        public string CategoryId { get; set; }

        [DataMember]
        public decimal Upcharge { get; set; } = decimal.Zero;

        [DataMember]
        public NutritionInfo ItemNutrition { get; set; } = new NutritionInfo();

        [DataMember]
        public NutritionInfo UnitSubtotalNutrition { get; set; } = new NutritionInfo();

        [DataMember]
        public NutritionInfo SubtotalNutrition { get; set; } = new NutritionInfo();

        public OrderItemBase() { }

        /// <summary>
        /// Nutrition objects are assigned by reference, so source and copy share them.
        /// </summary>
        internal virtual void CopyToOrderItem(OrderItem item)
        {
            item.Id = Id;
            item.Quantity = Quantity;
            item.ItemNutrition = ItemNutrition;
            item.UnitSubtotalNutrition = UnitSubtotalNutrition;
            item.SubtotalNutrition = SubtotalNutrition;
            item.Price = Price;
            item.UnitPrice = UnitPrice;
            item.UnitSubtotal = UnitSubtotal;
            item.Subtotal = Subtotal;
            item.ProductName = ProductName;
            item.BuildTypeId = BuildTypeId;
            item.CategoryId = CategoryId;
            item.Upcharge = Upcharge;
        }

        /// <summary>
        /// The virtual copy step lets derived types add their options and combo.
        /// </summary>
        public virtual OrderItem ToOrderItem()
        {
            var orderItem = new OrderItem();
            CopyToOrderItem(orderItem);
            return orderItem;
        }

        public abstract OrderItemPriceNutrition CalculatePriceAndNutrition();
    }
}
