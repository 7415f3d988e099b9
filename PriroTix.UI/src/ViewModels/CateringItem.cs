/*
 * Adds a collapsible detail section to a product card. ToggleShowHideCommand flips ShowDetail, and
 * its setter re-raises the label text, the chevron rotation and the details height so that all
 * three switch together.
 */
using System.Windows.Input;
using PriroTix.AppResources;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class CateringItem : BaseProductCardItem
    {
        private bool m_ShowDetail;

        public ICommand ToggleShowHideCommand
        {
            get { return new Command(ToggleShowHide); }
        }

        public bool ShowDetail
        {
            get
            {
                return m_ShowDetail;
            }
            set
            {
                m_ShowDetail = value;
                OnPropertyChanged(nameof(ShowDetail));
                OnPropertyChanged(nameof(ShowHideText));
                OnPropertyChanged(nameof(ShowHideChevronRotation));
                OnPropertyChanged(nameof(DetailsHeight));
            }
        }

        public string ShowHideText
        {
            get
            {
                return !m_ShowDetail ? CategoriesPage.SeeDetails : CategoriesPage.HideDetails;
            }
        }

        public string ShowHideChevronRotation
        {
            // Rotation in degrees as a string: 90 when collapsed, -90 when expanded.
            get { return !m_ShowDetail ? "90" : "-90"; }
        }

        public int DetailsHeight
        {
            // 0 collapses the details; -1 is the Xamarin.Forms value for no explicit height
            // request, which lets the details size to their content.
            get { return !m_ShowDetail ? 0 : -1; }
        }

        void ToggleShowHide(object obj)
        {
            ShowDetail = !ShowDetail;
        }
    }
}
