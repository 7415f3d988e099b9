/*
 * Defines grouping types for product cards. NonBuildableItem adds a group name, a group order and
 * an in-group sort order to a card item. SideGroup is a named, ordered list of card items, and
 * SideGroups_Old is an observable collection seeded from a product list, with its name fixed at
 * construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Peltebex.Order.Models;

namespace PriroTix.UI.ViewModels
{
    public class NonBuildableItem : BaseProductCardItem
    {
        public string GroupName { get; set; }

        public int GroupOrder { get; set; }

        public int ItemSortOrder { get; set; }
    }

    public class SideGroups_Old : ObservableCollection<NonBuildableItem>
    {
        public string GroupName { get; private set; }

        public SideGroups_Old(string groupName, ObservableCollection<NonBuildableItem> products) : base(products)
        {
            GroupName = groupName;
        }
    }

    public class SideGroup : List<BaseProductCardItem>
    {
        public string GroupName { get; set; }

        public int GroupOrder { get; set; }
    }
}
