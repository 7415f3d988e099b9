/*
 * Builds the tappable tiles of the order landing page and adds them to its TileLayout, and keeps
 * the header height and restaurant selection in step with the pickup location area. AddTile nests
 * an elevated MaterialFrame, a clipped inner Frame and a RelativeLayout that holds an image canvas
 * and an optional name label. A tile's tap forces a restaurant choice when none is set and
 * otherwise passes the inner frame's ClassId to the view model. The size-change handler stores the
 * header height in the view model, which GetHeaderHeight reads back, and can start the same forced
 * selection when no restaurant is known.
 */
using System.ComponentModel;
using Peltebex.NornenorSettings.Models;
using Simplicity.UI.XF.Layouts;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Simplicity.UI.XF;
using PriroTix.UI.Controls;
using PriroTix.UI.Helpers;
using PriroTix.UI.Core;
using PriroTix.UI.Models;
using Frame = Simplicity.UI.XF.Frame;

namespace PriroTix.UI.Views
{
    public partial class OrderLandingPage : BasePage
    {
        /// <summary>
        /// Builds one tile; presentation is read on every path, so it must be non-null even when
        /// tile is null, while a null categoryId leaves the tile's ClassId empty.
        /// </summary>
        private void AddTile(TileLayoutSettings tile, TilePresentation presentation, string categoryId = null)
        {
            var filePath = string.Empty;
            var frame = new MaterialFrame
            {
                Padding = new Thickness(0),
                CornerRadius = 16f,
                Elevation = MaterialElevation.rsq_16,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // The inner frame clips the image to the rounded corners, and its ClassId carries the
            // category that the tap handler reads back.
            var innerFrame = new Frame
            {
                CornerRadius = 16f,
                Padding = new Thickness(0),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsClippedToBounds = true,
                ClassId = categoryId
            };

            var container = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            if (tile != null)
            {
                switch (tile.TileType)
                {
                    case TileTypes.Favorites:
                        // The built-in tile types use an embedded image named as resource path,
                        // comma, assembly; with an assembly name of A this gives
                        // "A.Media.Tiles.Favorites.png, A".
                        filePath = m_ResourceAssemblyName + ".Media.Tiles.Favorites.png, " + m_ResourceAssemblyName;
                        break;
                    case TileTypes.Offers:
                        filePath = m_ResourceAssemblyName + ".Media.Tiles.Offers.png, " + m_ResourceAssemblyName;
                        break;
                    case TileTypes.Recents:
                        filePath = m_ResourceAssemblyName + ".Media.Tiles.Recents.png, " + m_ResourceAssemblyName;
                        break;
                    default:
                        filePath = presentation.ImageUrl;
                        break;
                }
            }
            else
            {
                filePath = presentation.ImageUrl;
            }

            // The canvas is pinned at 0,0 with the parent's full width and height, so it fills the
            // tile behind the label.
            container.Children.Add(new PeltebexImageCanvas
            {
                BackgroundColor = Color.FromUint(presentation.BackgroundColor),
                DropShadowColor = Color.FromUint(presentation.ShadowColor),
                ImageLayout = presentation.TileLayout,
                CategoryType = presentation.CategoryType,
                ImageUrl = filePath,
                PlaceholderImageResourceName = presentation.PlaceholderImageResource
            }, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(parent => parent.Width), Constraint.RelativeToParent(parent => parent.Height));

            if (!string.IsNullOrEmpty(presentation.Name))
            {
                container.Children.Add(new Simplicity.UI.XF.Label
                {
                    TextColor = Color.FromUint(presentation.TextColor),
                    Text = presentation.Name,
                    Style = (Style)Application.Current.Resources["OrderLandingLabelStyle"],
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start
                }, Constraint.RelativeToParent(parent => parent.X + m_PaddingLeft), Constraint.RelativeToParent(parent => parent.Y + m_PaddingTop), Constraint.RelativeToParent(parent => parent.Width - (m_PaddingLeft * 2)), null);
            }

            innerFrame.Content = container;
            frame.Content = innerFrame;

            // The recognizer is attached to the inner frame, so the sender seen in the handler is
            // that Frame and exposes the category ClassId.
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (s, e) =>
            {
                if (m_ViewModel.CurrentRestaurant == null)
                {
                    // The dismissal handler is subscribed before the selection popup opens, so the
                    // page is told when the popup closes.
                    m_ViewModel.PopupDismissed += ViewModelOnPopupDismissed;
                    m_ViewModel.ForceSelectRestaurantCommand.Execute(null);
                }
                else
                {
                    if (s is Frame frame1 && !string.IsNullOrEmpty(frame1.ClassId))
                    {
                        // Any tile with a category id goes through the restaurant status check,
                        // which receives the id as its parameter.
                        m_ViewModel.VerifyRestaurantStatusAndContinueToNextPageCommand.Execute(frame1.ClassId);
                    }
                    else if (!m_ViewModel.IsMenuAvailable)
                    {
                        m_ViewModel.ShowNoMenuAvailableCommand.Execute(null);
                    }
                    else
                    {
                        if (s is Frame frame2 && !string.IsNullOrEmpty(frame2.ClassId))
                        {
                            m_ViewModel.IsNavigatingToOtherPage = true;

                            switch (frame2.ClassId)
                            {
                                case "Favourites":
                                    NavigationHelper.GoTo(PageType.Category, frame2.ClassId);
                                    break;

                                case "Recent":
                                    NavigationHelper.GoTo(PageType.Category, frame2.ClassId);
                                    break;
                                case "Offers":
                                    NavigationHelper.GoTo(PageType.Category, frame2.ClassId);
                                    break;
                                default:
                                    NavigationHelper.GoTo(PageType.Category, frame2.ClassId);
                                    break;
                            }

                        }
                    }
                }
            };

            innerFrame.GestureRecognizers.Add(tapGestureRecognizer);

            // A tile built without settings gets order 99 and a one-by-one span; configured tiles
            // take their order and spans from their settings.
            if (tile != null)
            {
                TileLayout.SetOrder(frame, tile.SortOrder);
                TileLayout.SetColumnSpan(frame, tile.ColumnSpan);
                TileLayout.SetRowSpan(frame, tile.RowSpan);
            }
            else
            {
                TileLayout.SetOrder(frame, 99);
                TileLayout.SetColumnSpan(frame, 1);
                TileLayout.SetRowSpan(frame, 1);
            }

            TileLayout.Children.Add(frame);
        }

        private double GetHeaderHeight()
        {
            return m_ViewModel.HeaderHeight;
        }

        private void PickupLocationLayoutOnSizeChanged(object sender, System.EventArgs e)
        {
            // The header height is the pickup location area's height plus a fixed 23.
            m_ViewModel.HeaderHeight = PickupLocationLayout.Height + 23;

            // The selected restaurant is taken from the application model first and from the
            // restaurant cache only when the model has none.
            var restaurant = ApplicationModel.Instance.SelectedRestaurant ?? RestaurantCacheHelper.GetSelectedRestaurant();

            // This handler runs on every size change, so the OrderSelectRestaurantPopupRequested
            // flag decides whether the forced selection may start again.
            if (restaurant == null && !ApplicationModel.Instance.OrderSelectRestaurantPopupRequested)
            {
                m_ViewModel.PopupDismissed += ViewModelOnPopupDismissed;
                
                // The flag is set before the command runs so the dismissal handler can tell that
                // this popup was opened at start-up with no restaurant.
                m_InitUnselectedRestaurant = true;
                m_ViewModel.ForceSelectRestaurantCommand.Execute(null);
            }
        }

        /// <summary>
        /// Small devices get a tighter inset, 13.3 instead of 16.
        /// </summary>
        private double GetPaddingLeft()
        {
            if (DeviceHelper.IsSmallDevice)
                return 13.3;

            return 16.00;
        }

        private double GetPaddingTop()
        {
            if (DeviceHelper.IsSmallDevice)
                return 16.63;

            return 20.00;
        }
    }
}
