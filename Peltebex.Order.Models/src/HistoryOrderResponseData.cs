using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// Order item read back from order history, extended with the availability flag the history
    /// data carries for it.
    /// </summary>
    [Serializable]
    [DataContract]
    public class HistoryOrderItem : OrderItem<HistoryOrderOption, HistoryOrderItem>
    {
        [DataMember]
        public bool IsAvailable { get; set; }

        [DataMember]
        public string MasterProductId { get; set; }

        [DataMember]
        public string ProductCategory { get; set; }

        public HistoryOrderItem()
        {

        }

        /// <summary>
        /// True only for build types that cannot be made without a bread choice; an unparsed or
        /// unknown build type gives false.
        /// </summary>
        public bool RequiresBread()
        {
            bool requiresBread = false;

            switch (BuildType)
            {
                // Build types requiring bread
                case BuildType.Sub6Inch:
                case BuildType.SubFootlong:
                case BuildType.Wrap:
                case BuildType.MiniSub4Inch:
                case BuildType.Sub6InchWithEgg:
                case BuildType.Sub6InchWithEggWhite:
                case BuildType.SubFootlongWithEgg:
                case BuildType.LargeWrap:
                case BuildType.RegularWrap:
                case BuildType.BreakfastWrap:
                    requiresBread = true;
                    break;
            }

            return requiresBread;
        }

        /// <summary>
        /// Returns false when no menu is given. The stored flag must be true before the current
        /// menu is consulted at all.
        /// </summary>
        public bool IsAvailableForOrdering(Menu menu)
        {
            var available = false;

            if (menu != null)
            {
                // Check flag in history data first
                available = IsAvailable;

                if (available)
                {
                    // Check that this item and all sub-items are available on the current menu now
                    available = ItemIsAvailableForOrdering(this, menu);
                }
            }

            return available;
        }

        /// <summary>
        /// Recursive check, applied to the item and then to each combo item. An item with null
        /// options counts as available unless it is cookies or needs bread.
        /// </summary>
        static bool ItemIsAvailableForOrdering(HistoryOrderItem item, Menu menu)
        {
            var available = false;

            // If order item is Cookies then it is only available for ordering when it has options selected in the history data
            var isCookiesWithoutOptions = item.BuildType == BuildType.Cookies && (item.Options?.Count ?? 0) == 0;

            if (!isCookiesWithoutOptions)
            {
                available = item.Options?.All(o => o.IsAvailable) ?? true;

                // Needs at least one option that the current menu resolves to a bread modifier
                // group; options the menu cannot find do not count as bread.
                if (available && item.RequiresBread())
                {
                    // Item built types that require bread are only available when bread is chosen
                    if ((item.Options?.Count ?? 0) == 0)
                    {
                        available = false;
                    }
                    else
                    {
                        available = item.Options.Any(option =>
                         {
                             var modifier = menu.FindOption(option.Id);

                             return modifier?.ModifierGroupType == ModifierGroupType.Bread;
                         });
                    }
                }
            }

            if (available)
            {
                // Runs only once the parent item itself passed, so a combo never rescues an
                // unavailable main item.
                if (item.Combo?.Items?.Count > 0)
                {
                    // If any items in the combo are unavailable, then the entire combo set is unavailable
                    available = item.Combo.Items.All(comboItem => ItemIsAvailableForOrdering(comboItem, menu));
                }
            }

            return available;
        }
    }

    [Serializable]
    [DataContract]
    public class HistoryOrderOption : OrderOption
    {
        [DataMember]
        public bool IsAvailable { get; set; }

        public HistoryOrderOption()
        {

        }
    }
}
