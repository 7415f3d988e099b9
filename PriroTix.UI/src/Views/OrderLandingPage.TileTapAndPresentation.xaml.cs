/*
 * Handles taps on the order landing page's tiles and computes layout bounds from a parent layout
 * and the page's padding fields. A tap with no current restaurant first forces a restaurant
 * choice. Otherwise the tapped frame's ClassId is passed on to the view model. A nested class
 * holds the display data for a single tile.
 */
using System;
using SkiaSharp;
using PriroTix.UI.Core;
using PriroTix.UI.Controls;
using PriroTix.UI.Helpers;
using PriroTix.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriroTix.UI.Extensions;
using Peltebex.NornenorSettings.Models;
using Simplicity.Internationalization;
using Lottie.Forms;
using Peltebex.Order.Models;
using Peltebex.Game.Models;
using PriroTix.UI.Services;
using Microsoft.AppCenter.Crashes;

namespace PriroTix.UI.Views
{
    public partial class OrderLandingPage : BasePage
    {
        /// <summary>
        /// The left edge is offset from the parent's X by the left padding.
        /// </summary>
        private double GetBoundsLeft(RelativeLayout parent) => parent.X + m_PaddingLeft;

        private double GetBoundsTop(RelativeLayout parent) => parent.Y + m_PaddingTop;

        /// <summary>
        /// The left padding is subtracted twice, so both sides get the same inset; for example, a
        /// width of 400 with padding 16 gives 368.
        /// </summary>
        private double GetBounds(RelativeLayout parent) => parent.Width - m_PaddingLeft * 2;

        private void OnNornenorTapped(object s, EventArgs e)
        {
            if (m_ViewModel.CurrentRestaurant == null)
            {
                // The handler is attached before the command runs, so it is already subscribed
                // when the restaurant popup is dismissed.
                m_ViewModel.PopupDismissed += ViewModelOnPopupDismissed;
                m_ViewModel.ForceSelectRestaurantCommand.Execute(null);
            }
            else
            {
                var frame = s as Frame;

                if (frame != null && !string.IsNullOrEmpty(frame.ClassId))
                {
                    // The frame's ClassId identifies the tile and is the command's parameter; the
                    // view model checks the restaurant's status before navigating.
                    m_ViewModel.VerifyRestaurantStatusAndContinueToNextPageCommand.Execute(frame.ClassId);
                }
                else
                {
                    // With no menu available, the user is shown a message and the tap goes no
                    // further.
                    if (!m_ViewModel.IsMenuAvailable)
                    {
                        m_ViewModel.ShowNoMenuAvailableCommand.Execute(null);
                        return;
                    }

                    var frameToNavigate = s as Frame;

                    if (frameToNavigate != null && !string.IsNullOrEmpty(frameToNavigate.ClassId))
                    {
                        m_ViewModel.IsNavigatingToOtherPage = true;

                        switch (frameToNavigate.ClassId)
                        {
                            case "Favourites":
                                NavigationHelper.GoTo(PageType.Category, frameToNavigate.ClassId);
                                break;

                            case "Recent":
                                NavigationHelper.GoTo(PageType.Category, frameToNavigate.ClassId);
                                break;

                            case "Offers":
                                NavigationHelper.GoTo(PageType.Category, frameToNavigate.ClassId);
                                break;

                            default:
                                NavigationHelper.GoTo(PageType.Category, frameToNavigate.ClassId);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A tile's display data; a tile uses the Standard category type and the 1x1 layout unless
        /// these fields are set.
        /// </summary>
        class TilePresentation
        {
            public String Name;
            public String ImageUrl;
            public UInt32 BackgroundColor;
            public UInt32 ShadowColor;
            public UInt32 TextColor;

            public CategoryTypes CategoryType = CategoryTypes.Standard;

            public String PlaceholderImageResource;
            public ImageLayoutType TileLayout = ImageLayoutType.CategoryTile_1x1;
        }
    }
}
