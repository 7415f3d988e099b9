/*
 * Defines the data shapes for favourite items: a container for a list of FavoriteItem, a request
 * that carries a profile id, a name and a list of item options, and a bindable card model. The
 * card model's carousel margin is derived from its position through
 * HomePageViewModel.GetCarouselMargin.
 */
using System.Collections.Generic;
using Peltebex.Order.Models;
using Xamarin.Forms;

namespace PriroTix.UI.ViewModels
{
    public class MenuFavouriteData
    {
        public List<FavoriteItem> Items { get; set; }
    }

    public class MenuFavouriteRequestData
    {
        public string ProfileId { get; set; }

        public string Name { get; set; }

        public List<FavoriteItemOption> Items { get; set; }
    }

    public class FavouritesModel : PriroTix.UI.Models.ExtendedBindableObject
    {
        public string Image { get; set; }

        public string ImageUrl { get; set; }

        public int ItemIndex { get; set; } = -1;

        public bool IsLastItem { get; set; } = false;

        public string Name { get; set; }

        public string Id { get; set; }

        public string Description { get; set; }

        private Thickness? m_CarouselItemMargin { get; set; }

        public Thickness CarouselItemMargin
        {
            get
            {
                // The margin is computed on first read and then cached, so ItemIndex and
                // IsLastItem must be set before the margin is first bound; later changes to them
                // are ignored.
                if (!m_CarouselItemMargin.HasValue)
                {
                    m_CarouselItemMargin = HomePageViewModel.GetCarouselMargin(ItemIndex, IsLastItem);
                }

                return m_CarouselItemMargin.Value;
            }
        }
    }
}
