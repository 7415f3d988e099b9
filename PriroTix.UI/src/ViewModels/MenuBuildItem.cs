/*
 * Wraps a MenuBuild for the UI by copying its identity, price, nutrition and option data, and adds
 * a build type category, an optional sort order and the build type.
 */
using System.Collections.Generic;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;

namespace PriroTix.UI.ViewModels
{
    public class MenuBuildItem : MenuBuild
    {
        /// <summary>
        /// The type of build this is
        /// </summary>
        public CategoryTypes BuildTypeCategory { get; set; }

        public int? SortOrder { get; set; }

        public BuildType BuildType { get; set; }

        public List<MenuBuildOption> DefaultOptions { get; set; }

        /// <summary>
        /// BuildTypeCategory and SortOrder are not set here, so callers assign them afterwards; the
        /// option lists are shared by reference with the source build.
        /// </summary>
        public MenuBuildItem(MenuBuild build)
        {
            this.Id = build.Id;
            this.BuildName = build.BuildName;
            this.Price = build.Price;
            this.BuildType = build.BuildType;
            this.Nutrition = build.Nutrition;
            this.BaseNutrition = build.BaseNutrition;
            this.MinimumNutrition = build.MinimumNutrition;
            this.DefaultOptions = build.DefaultOptions;
            this.Options = build.Options;
        }
    }
}
