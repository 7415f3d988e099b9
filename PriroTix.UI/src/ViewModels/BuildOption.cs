using PriroTix.UI.Models;
using System.Collections.Generic;
using Peltebex.Order.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class BuildOptionBuildType
    {
        /// <summary>
        /// Nothing here validates the values; a view model that builds these sets every member
        /// itself.
        /// </summary>
        public Peltebex.Order.Models.BuildType BuildType { get; set; }

        public decimal? Energy { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Nullable, so null (never set) stays distinct from an explicit false.
        /// </summary>
        public bool? IsSelected { get; set; }

        public decimal? Price { get; set; }

        /// <summary>
        /// Some build types don't have a name or ID so predefine those for them when instantiating them
        /// </summary>
        public string Name { get; set; }

        public string Id { get; set; }
    }

    /// <summary>
    /// Only PriceLabelExtended, BorderColor, BackgroundColor, IsSelected and IsVisible raise change
    /// notifications. Other properties do not, so a bound view keeps their first values.
    /// </summary>
    public class BuildOption : ExtendedBindableObject
    {
        private string m_PriceLabelExtended;
        private Color m_BorderColor;
        private Color m_BackgroundColor;

        /// <summary>
        /// Name of the build option
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// For grouping purposes only
        /// </summary>
        public ModifierGroupType ModifierGroupType { get; set; }

        public string ImageUrl { get; set; }
        public string PlaceholderImageResource { get; set; }

        public decimal? Price { get; set; }

        /// <summary>
        /// This will contain the name of the option and the energy count and price all extended.
        /// </summary>
        public string PriceLabelExtended
        {
            get { return m_PriceLabelExtended; }
            set
            {
                m_PriceLabelExtended = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged(nameof(PriceLabelExtended));
            }
        }

        public int SortOrder { get; set; }

        /// <summary>
        /// 'new' hides any inherited BorderColor. Code that holds this object as its base type
        /// reaches the base member instead.
        /// </summary>
        public new Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                OnPropertyChanged(nameof(BorderColor));
            }
        }

        /// <summary>
        /// Also hides the inherited member, so set it through a BuildOption reference for the
        /// notification to fire.
        /// </summary>
        public new Color BackgroundColor
        {
            get { return m_BackgroundColor; }
            set
            {
                m_BackgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        private bool m_IsSelected;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                // Raised on every assignment, so re-selecting an already selected option still
                // updates bindings.
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsDefault { get; set; }

        /// <summary>
        /// The other options that might be related to this option.
        /// </summary>
        public BuildOption[] Customizations { get; set; }

        public string Id { get; set; }

        public bool IsDummyItem { get; set; }

        private bool m_IsVisible;
        public bool IsVisible
        {
            get { return m_IsVisible; }
            set
            {
                m_IsVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// May be null unless the creator fills it.
        /// </summary>
        public List<BuildOptionBuildType> BuildTypes { get; set; }

        /// <summary>
        /// We need to know these flags so when the menu option is changed in another configuration it will apply as well
        /// </summary>
        public bool IsToasted { get; set; }
        public bool IsGrilled { get; set; }

    }
}
