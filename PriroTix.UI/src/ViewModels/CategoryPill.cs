/*
 * Represents one category navigation pill whose look follows IsActive. The setter raises both
 * style properties, which look up the active or default pill style, and the Elevation16 shadow
 * style only while the pill is active, from app resources.
 */
using PriroTix.UI.Models;
using Xamarin.Forms;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.ViewModels
{
    public class CategoryPill : ExtendedBindableObject
    {
        private bool m_IsActive;

        public string CategoryId { get; set; }

        public string CategoryName { get; set; }

        public bool IsActive
        {
            get { return m_IsActive; }
            set
            {
                m_IsActive = value;
                OnPropertyChanged(nameof(IsActive));
                OnPropertyChanged(nameof(CategoryPillStyle));
                OnPropertyChanged(nameof(CategoryPillShadowStyle));
            }
        }

        public Style CategoryPillStyle
        {
            get
            {
                return IsActive ? (Style)ResourceHelper.GetResource("NavigationPillActive") : (Style)ResourceHelper.GetResource("NavigationPillDefault");
            }
        }

        public Style CategoryPillShadowStyle
        {
            get
            {
                // Inactive pills get a null style, so no shadow style is applied to them.
                return IsActive ? (Style)ResourceHelper.GetResource("Elevation16") : null;
            }
        }
    }
}
