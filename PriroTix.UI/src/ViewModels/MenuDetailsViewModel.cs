using Peltebex.Order.Models;
using BuildType = Peltebex.Order.Models.BuildType;

namespace PriroTix.UI.ViewModels
{
    /// <summary>
    /// One chosen option within a combo. Group holds the whole choice group it came from.
    /// </summary>
    public class ComboOptionItem
    {
        public string Id { get; set; }

        public int Quantity { get; set; }

        /// <summary>
        /// Contain full menu combo choice group.
        /// </summary>
        public MenuComboChoiceGroup Group { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Position of the option's choice group within the combo.
        /// </summary>
        public int ChoiceGroupOrder { get; set; }

        public string BuildId { get; set; }
    }

    /// <summary>
    /// Pairs a combo step with the group the user picked for it.
    /// </summary>
    public class ComboChoiceChoiceGroup
    {

        /// <summary>
        /// Available combo choice group for the specific choice index.
        /// </summary>
        public MenuComboChoice Step { get; set; }

        public MenuComboChoiceGroup SelectedComboChoiceGroup { get; set; }
    }

    /// <summary>
    /// Links a combo choice group to its build type and extra-item category for a given choice and
    /// its order.
    /// </summary>
    public class ComboChoiceGroupBuildCategoryTypes
    {
        public BuildType BuildType { get; set; }

        /// <summary>
        /// Select extra item cateogry type.
        /// </summary>
        public Peltebex.NornenorSettings.Models.CategoryTypes CategoryType { get; set; }

        public MenuComboChoiceGroup ComboChoiceGroup { get; set; }

        public string ChoiceId { get; set; }

        public int ChoiceOrder { get; set; }
    }
}
