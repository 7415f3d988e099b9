/*
 * Models a cart line with unit price, energy and quantity, plus display strings derived from them.
 * It also defines a combo extension that adds menu images and nutrition ranges, and an empty
 * discount subtype that vouchers derive from.
 */
using System;
using System.Collections.Generic;
using Peltebex.Order.Models;
namespace PriroTix.UI.Models
{
    public class CartItem
    {
        public Guid CartItemId { get; set; }
        public string? MasterProductId { get; set; }
        public string? BuildId { get; set; }
        public BuildType BuildType { get; set; }
        public string? Name { get; set; }
        /// <summary>
        /// Only a quantity above one adds the suffix, so null, zero or one show the bare name. For
        /// example, name Wrap with Quantity 3 gives "Wrap x 3".
        /// </summary>
        public string? NameAndQuantity => this.Quantity > 1 ? $"{Name} x {Quantity}" : Name;
        public string? Description { get; set; }
        public string? CategoryId { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Price is the unit price, multiplied only when Quantity exceeds one. For example, 4.5
        /// with quantity 2 shows $9.00, and a null quantity shows the unit price.
        /// </summary>
        public string? PriceText => Quantity > 1 ? $"${Price * (decimal)Quantity:0.00}" : $"${Price:0.00}";
        public decimal Energy { get; set; }
        public string? EnergyText => Quantity > 1 ? $"{Energy * (decimal)Quantity} kJ" : $"{Energy} kJ";
        public int? Quantity { get; set; }
        public bool IsAditionalItem { get; set; }
        public string? Details { get; set; }
        public List<OrderOption>? Options { get; set; }
        public bool IsSelected { get; set; }
        public bool IsTemporaryItem { get; set; } = false;
        public bool IsCatering { get; set; } = false;
        public ComboItem? Combo { get; set; }
        public string? MenuId { get; set; }
        public string? OptionId { get; set; }
    }

    public class ComboItem : OrderItemCombo
    {
        public string? DisplayName { get; set; }
        public string? Description { get; set; }
        public List<MenuImage>? Images { get; set; }
        public int RemainingChoices { get; set; }
        public MenuNutrition? MinNutrition { get; set; }
        public MenuNutrition? MaxNutrition { get; set; }
    }

    public class CartDiscountItem : CartItem
    {
    }
}
