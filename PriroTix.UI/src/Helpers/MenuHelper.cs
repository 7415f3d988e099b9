/*
 * Builds a menu item's display label. It formats the name with a size text looked up by BuildType,
 * then adds a promotion label when the promotion id parses to a defined MenuComboType other than
 * NotSpecified.
 */
using PriroTix.AppResources;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using System;

namespace PriroTix.UI.Helpers
{
    public static class MenuHelper
    {
        /// <summary>
        /// Gets the name and size.
        /// </summary>
        /// <returns>The name and size.</returns>
        /// <param name="buildType">Build type.</param>
        /// <param name="name">Name.</param>
        public static string GetNameAndSize(BuildType buildType, string name, string promotionTypeId)
        {
            var size = GetSize(buildType);
            // With no size text for this build type, the bare name is returned and any promotion
            // is ignored.
            if (string.IsNullOrEmpty(size))
                return name;

            var promotionTypeLabel = GetPromotionTypeLabel(promotionTypeId);
            var promotionType = GetPromotionType(promotionTypeId);
            var nameAndSizeString = string.Format(OrderSizes.OrderSize_FormatString, name, size);
            // Both checks are needed, because a resource may exist for NotSpecified and must not
            // be appended.
            return (promotionTypeLabel == null || promotionType == MenuComboType.NotSpecified) ? nameAndSizeString : string.Format(PromotionTypes.PromotionType_FormatString, nameAndSizeString, promotionTypeLabel);
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <returns>The size.</returns>
        /// <param name="buildType">Build type.</param>
        private static string GetSize(BuildType buildType)
        {
            var sType = buildType.ToString();
            // Looks up the resource named "OrderSize_" plus the enum member name; GetString
            // returns null when no such resource exists.
            return OrderSizes.ResourceManager.GetString($"OrderSize_{sType}");
        }

        private static string GetPromotionTypeLabel(string promotionTypeId)
        {
            if (string.IsNullOrEmpty(promotionTypeId))
                return null;

            var sType = GetPromotionType(promotionTypeId).ToString();
            return PromotionTypes.ResourceManager.GetString($"PromotionType_{sType}");
        }

        private static MenuComboType GetPromotionType(string promotionTypeId)
        {
            MenuComboType promotionType = MenuComboType.NotSpecified;
            if (!string.IsNullOrEmpty(promotionTypeId))
            {
                int iPromotionType;
                // "3" parses, but text like "abc", or an integer that is not a defined
                // MenuComboType value, falls back to NotSpecified.
                if (Int32.TryParse(promotionTypeId, out iPromotionType))
                {
                    if (Enum.IsDefined(typeof(MenuComboType), iPromotionType))
                    {
                        promotionType = (MenuComboType)iPromotionType;
                    }
                }
            }
            return promotionType;
        }
    }
}
