/*
 * Declares a SearchBar subclass that adds nothing beyond an empty constructor.
 */
using Xamarin.Forms;

namespace PriroTix.UI.CustomRenderers
{
    public class CustomSearchBar : SearchBar
    {
        public CustomSearchBar()
        {
        }
    }
}
