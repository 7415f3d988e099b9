/*
 * Drives a four-tab bar. The constructor builds all four TabBarItems, showing the second and third
 * only when their Modules flags are on, sizes the bar for the bottom safe area and makes it
 * visible. Tapping a tab that is not already active first marks it as the only active item through
 * the matching Set...ActiveOnMenu method, then passes its Path to the inherited NavigateFromTap.
 * Tapping the active tab does nothing. The Set methods are public, so they can move the highlight
 * without navigating, and TabBarItemAvailableSpace divides the width evenly among the visible
 * items.
 */
using System.Windows.Input;
using Simplicity.UI.XF.Layouts;
using PriroTix.AppResources;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using PriroTix.UI.Models;
using Xamarin.Forms;
using Menu = PriroTix.AppResources.Menu;

namespace PriroTix.UI.ViewModels
{
    public class MenuTabBarViewModel : BaseViewModel
    {
        /// <summary>
        /// The Set methods change these items in place, then assign each back to its property to
        /// raise a change notification.
        /// </summary>
        TabBarItem m_TabBarMenuItem1;
        TabBarItem m_TabBarMenuItem2;
        TabBarItem m_TabBarMenuItem3;
        TabBarItem m_TabBarMenuItem4;

        bool m_ShowMenuItem1;
        bool m_ShowMenuItem2;
        bool m_ShowMenuItem3;
        bool m_ShowMenuItem4;

        double m_TabBarHeight;

        bool m_TabBarVisible;

        /// <summary>
        /// Each read creates a new Command around the same handler.
        /// </summary>
        public ICommand MenuBarButton1TappedCommand => new Command(MenuBarButton1Tapped);
        public ICommand MenuBarButton2TappedCommand => new Command(MenuBarButton2Tapped);
        public ICommand MenuBarButton3TappedCommand => new Command(MenuBarButton3Tapped);
        public ICommand MenuBarButton4TappedCommand => new Command(MenuBarButton4Tapped);

        /// <summary>
        /// Counts the visible items in a double so that the share can be fractional. With
        /// RemoteOrder off and StoreLocator on, three items are visible and each gets 100 / 3 =
        /// 33.33… percent, where integer division would give 33. AddMenuItems creates items 1 and 4
        /// as visible, so the count afterwards is at least two. The getter reads all four items, so
        /// they must exist before it is bound.
        /// </summary>
        public SmartLayoutBasis TabBarItemAvailableSpace
        {
            get
            {
                double visibleMenuItems = 0;
                if (TabBarMenuItem1.IsVisible) visibleMenuItems++;
                if (TabBarMenuItem2.IsVisible) visibleMenuItems++;
                if (TabBarMenuItem3.IsVisible) visibleMenuItems++;
                if (TabBarMenuItem4.IsVisible) visibleMenuItems++;

                double percent = 100 / visibleMenuItems;

                return new SmartLayoutBasis(percent, SmartLayoutUnitType.Percentage);
            }
        }

        /// <summary>
        /// The items are built during construction, so the tab properties and
        /// TabBarItemAvailableSpace can be used as soon as the view model exists.
        /// </summary>
        public MenuTabBarViewModel()
        {
            AddMenuItems();
        }

        public bool TabBarVisible
        {
            get => m_TabBarVisible;
            set
            {
                m_TabBarVisible = value;
                OnPropertyChanged(nameof(TabBarVisible));
            }
        }

        public double TabBarHeight
        {
            get => m_TabBarHeight;
            set
            {
                m_TabBarHeight = value;
                OnPropertyChanged(nameof(TabBarHeight));
            }
        }

        public TabBarItem TabBarMenuItem1
        {
            get => m_TabBarMenuItem1;
            set
            {
                m_TabBarMenuItem1 = value;
                OnPropertyChanged(nameof(TabBarMenuItem1));
            }
        }

        public TabBarItem TabBarMenuItem2
        {
            get => m_TabBarMenuItem2;
            set
            {
                m_TabBarMenuItem2 = value;
                OnPropertyChanged(nameof(TabBarMenuItem2));
            }
        }

        public TabBarItem TabBarMenuItem3
        {
            get => m_TabBarMenuItem3;
            set
            {
                m_TabBarMenuItem3 = value;
                OnPropertyChanged(nameof(TabBarMenuItem3));
            }
        }

        public TabBarItem TabBarMenuItem4
        {
            get => m_TabBarMenuItem4;
            set
            {
                m_TabBarMenuItem4 = value;
                OnPropertyChanged(nameof(TabBarMenuItem4));
            }
        }

        public bool ShowMenuItem1
        {
            get => m_ShowMenuItem1;
            set
            {
                m_ShowMenuItem1 = value;
                OnPropertyChanged(nameof(ShowMenuItem1));
            }
        }

        public bool ShowMenuItem2
        {
            get => m_ShowMenuItem2;
            set
            {
                m_ShowMenuItem2 = value;
                OnPropertyChanged(nameof(ShowMenuItem2));
            }
        }

        public bool ShowMenuItem3
        {
            get => m_ShowMenuItem3;
            set
            {
                m_ShowMenuItem3 = value;
                OnPropertyChanged(nameof(ShowMenuItem3));
            }
        }

        public bool ShowMenuItem4
        {
            get => m_ShowMenuItem4;
            set
            {
                m_ShowMenuItem4 = value;
                OnPropertyChanged(nameof(ShowMenuItem4));
            }
        }

        void AddMenuItems()
        {
            // Home starts as the active item; the other three are not given IsActive here.
            TabBarMenuItem1 = new TabBarItem
            {
                Label = Menu.Home,
                IsActive = true,
                DefaultImage = "HomeDefault",
                ActiveImage = "HomeActive",
                DefaultColor = PeltebexColor.Grey50,
                ActiveColor = PeltebexColor.PeltebexGreen,
                DefaultFontFamily = FontHelper.PeltebexSixInch,
                ActiveFontFamily = FontHelper.PeltebexSixInch,
                Path = PageType.Home,
                IsVisible = true
            };

            // The order and store locator items are visible only when their Modules flags are on,
            // and every Set method applies these flags again.
            TabBarMenuItem2 = new TabBarItem
            {
                Label = Menu.Order, 
                DefaultImage = "OrderDefault",
                ActiveImage = "OrderActive",
                DefaultColor = PeltebexColor.Grey50,
                ActiveColor = PeltebexColor.PeltebexGreen,
                DefaultFontFamily = FontHelper.PeltebexSixInch,
                ActiveFontFamily = FontHelper.PeltebexSixInch,
                Path = PageType.OrderLanding,
                IsVisible = Modules.RemoteOrder
            };

            TabBarMenuItem3 = new TabBarItem
            {
                Label = Menu.StoreLocator, 
                DefaultImage = "RestaurantsDefault",
                ActiveImage = "RestaurantsActive",
                DefaultColor = PeltebexColor.Grey50,
                ActiveColor = PeltebexColor.PeltebexGreen,
                DefaultFontFamily = FontHelper.PeltebexSixInch,
                ActiveFontFamily = FontHelper.PeltebexSixInch,
                Path = PageType.StoreLocator,
                IsVisible = Modules.StoreLocator
            };

            TabBarMenuItem4 = new TabBarItem
            {
                Label = Menu.More,
                DefaultImage = "MoreDefault",
                ActiveImage = "MoreActive",
                DefaultColor = PeltebexColor.Grey50,
                ActiveColor = PeltebexColor.PeltebexGreen,
                DefaultFontFamily = FontHelper.PeltebexSixInch,
                ActiveFontFamily = FontHelper.PeltebexSixInch,
                Path = PageType.MenuMore,
                IsVisible = true
            };

            // The bar is 85 tall on devices with a bottom safe area and 60 otherwise.
            TabBarHeight = Simplicity.UI.XF.Helpers.SafeAreaHelper.HasBottomSafeArea() ? 85 : 60;
            TabBarVisible = true;

            // Raised once all four items exist, because the getter reads each item's IsVisible;
            // the Set methods do not raise it again.
            OnPropertyChanged(nameof(TabBarItemAvailableSpace));
        }

        /// <summary>
        /// Makes Home the only active item and applies each item's visibility again. Assigning the
        /// same instance back to its property still raises OnPropertyChanged, because the setters
        /// don't compare values, so bindings re-read IsActive and IsVisible. Any null item is
        /// skipped.
        /// </summary>
        public void SetHomeActiveOnMenu()
        {
            TabBarItem menuItem = null;

            if (TabBarMenuItem1 != null)
            {
                menuItem = TabBarMenuItem1;
                menuItem.IsActive = true;
                menuItem.IsVisible = true;
                TabBarMenuItem1 = menuItem;
            }
            if (TabBarMenuItem2 != null)
            {
                menuItem = TabBarMenuItem2;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.RemoteOrder;
                TabBarMenuItem2 = menuItem;
            }
            if (TabBarMenuItem3 != null)
            {
                menuItem = TabBarMenuItem3;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.StoreLocator;
                TabBarMenuItem3 = menuItem;
            }
            if (TabBarMenuItem4 != null)
            {
                menuItem = TabBarMenuItem4;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem4 = menuItem;
            }
        }

        /// <summary>
        /// Follows the same pattern with the second (order) item as the only active one. Its
        /// visibility is still taken from Modules.RemoteOrder, whatever IsActive is.
        /// </summary>
        public void SetOption2ActiveOnMenu()
        {
            TabBarItem menuItem = null;

            if (TabBarMenuItem1 != null)
            {
                menuItem = TabBarMenuItem1;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem1 = menuItem;
            }
            if (TabBarMenuItem2 != null)
            {
                menuItem = TabBarMenuItem2;
                menuItem.IsActive = true;
                menuItem.IsVisible = Modules.RemoteOrder;
                TabBarMenuItem2 = menuItem;
            }
            if (TabBarMenuItem3 != null)
            {
                menuItem = TabBarMenuItem3;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.StoreLocator;
                TabBarMenuItem3 = menuItem;
            }
            if (TabBarMenuItem4 != null)
            {
                menuItem = TabBarMenuItem4;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem4 = menuItem;
            }
        }

        /// <summary>
        /// Follows the same pattern with the third (store locator) item as the only active one.
        /// </summary>
        public void SetOption3ActiveOnMenu()
        {
            TabBarItem menuItem = null;

            if (TabBarMenuItem1 != null)
            {
                menuItem = TabBarMenuItem1;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem1 = menuItem;
            }
            if (TabBarMenuItem2 != null)
            {
                menuItem = TabBarMenuItem2;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.RemoteOrder;
                TabBarMenuItem2 = menuItem;
            }
            if (TabBarMenuItem3 != null)
            {
                menuItem = TabBarMenuItem3;
                menuItem.IsActive = true;
                menuItem.IsVisible = Modules.StoreLocator;
                TabBarMenuItem3 = menuItem;
            }
            if (TabBarMenuItem4 != null)
            {
                menuItem = TabBarMenuItem4;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem4 = menuItem;
            }
        }

        /// <summary>
        /// Follows the same pattern with the fourth (More) item active; the first and fourth items
        /// are always set visible.
        /// </summary>
        public void SetMoreActiveOnMenu()
        {
            TabBarItem menuItem = null;

            if (TabBarMenuItem1 != null)
            {
                menuItem = TabBarMenuItem1;
                menuItem.IsActive = false;
                menuItem.IsVisible = true;
                TabBarMenuItem1 = menuItem;
            }
            if (TabBarMenuItem2 != null)
            {
                menuItem = TabBarMenuItem2;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.RemoteOrder;
                TabBarMenuItem2 = menuItem;
            }
            if (TabBarMenuItem3 != null)
            {
                menuItem = TabBarMenuItem3;
                menuItem.IsActive = false;
                menuItem.IsVisible = Modules.StoreLocator;
                TabBarMenuItem3 = menuItem;
            }
            if (TabBarMenuItem4 != null)
            {
                menuItem = TabBarMenuItem4;
                menuItem.IsActive = true;
                menuItem.IsVisible = true;
                TabBarMenuItem4 = menuItem;
            }
        }

        /// <summary>
        /// Does nothing if Home is already active, so repeated taps don't navigate again. The
        /// highlight changes before NavigateFromTap is called, and the target comes from the item's
        /// Path rather than a fixed page.
        /// </summary>
        void MenuBarButton1Tapped()
        {
            if (TabBarMenuItem1 != null)
            {
                if (TabBarMenuItem1.IsActive == false)
                {
                    SetHomeActiveOnMenu();
                    NavigateFromTap(TabBarMenuItem1.Path);
                }
            }
        }

        /// <summary>
        /// Uses the same guard as MenuBarButton1Tapped, for the second item.
        /// </summary>
        void MenuBarButton2Tapped()
        {
            if (TabBarMenuItem2 != null)
            {
                if (TabBarMenuItem2.IsActive == false)
                {
                    SetOption2ActiveOnMenu();
                    NavigateFromTap(TabBarMenuItem2.Path);
                }
            }
        }

        /// <summary>
        /// Uses the same guard, for the third item.
        /// </summary>
        void MenuBarButton3Tapped()
        {
            if (TabBarMenuItem3 != null)
            {
                if (TabBarMenuItem3.IsActive == false)
                {
                    SetOption3ActiveOnMenu();
                    NavigateFromTap(TabBarMenuItem3.Path);
                }
            }
        }

        /// <summary>
        /// Uses the same guard, for the fourth item.
        /// </summary>
        void MenuBarButton4Tapped()
        {
            if (TabBarMenuItem4 != null)
            {
                if (TabBarMenuItem4.IsActive == false)
                {
                    SetMoreActiveOnMenu();
                    NavigateFromTap(TabBarMenuItem4.Path);
                }
            }
        }
    }
}
