/*
 * Serializable menu descriptions of combo promotions and of the items a customer may choose inside
 * one. The promotion stores its type as a string id and exposes a typed view of it through a
 * computed property that is not a data member.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuComboPromotion
    {
		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public List<MenuImage> Images { get; set; }

		[DataMember]
		public string MasterPromotionId { get; set; }

		[DataMember]
		public string MasterPromotionName { get; set; }

		[DataMember]
		public string PromotionTypeId { get; set; }

		[DataMember]
		public string PromotionTypeName { get; set; }

        public MenuComboType PromotionType
        {
            get
            {
                var type = MenuComboType.Unknown;

                // A null, non-numeric or out-of-range id such as "abc" fails TryParse or IsDefined
                // and leaves Unknown, so reading this property never throws.
                if (int.TryParse(PromotionTypeId, out int value) && Enum.IsDefined(typeof(MenuComboType), value))
                {
                    type = (MenuComboType)value;
                }

                return type;
            }
        }

        [DataMember]
        public int RemainingChoices { get; set; }

        [DataMember]
        public MenuNutrition MinNutrition { get; set; }

        [DataMember]
        public MenuNutrition MaxNutrition { get; set; }

        /// <summary>
        /// Nullable, so an absent minimum price stays distinct from zero.
        /// </summary>
        [DataMember]
        public decimal? MinimumPrice { get; set; }
    }

    [Serializable]
    [DataContract]
    public class MenuComboChoiceItem
    {
		[DataMember]
		public string ChoiceItemId { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public string Description { get; set; }

		[DataMember]
		public List<MenuImage> Images { get; set; }

		[DataMember]
		public int? SortOrder { get; set; }

		/// <summary>
		/// Nullable, so a choice with no upcharge sent differs from one with a zero upcharge.
		/// </summary>
		[DataMember]
		public decimal? Upcharge { get; set; }

		[DataMember]
		public bool InStock { get; set; }

		[DataMember]
		public MenuNutrition Nutrition { get; set; }

		[DataMember]
		public decimal? Price { get; set; }
		
		/// <summary>
		/// Each choice can carry its own modifier groups.
		/// </summary>
		[DataMember]
		public List<MenuComboModifierGroup> Modifiers { get; set; }
    }
}
