/*
 * Declares a CollectionView subclass whose constructor adds nothing, giving it its own type.
 */
using Xamarin.Forms;

namespace PriroTix.UI.CustomRenderers
{
    public class NoBounceCollectionView : CollectionView
    {
        public NoBounceCollectionView()
        {
        }
    }
}
