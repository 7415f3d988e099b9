/*
 * Declares an empty view model carrying only base class behavior.
 */
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.ViewModels
{
    public class DeveloperPageViewModel : BaseViewModel
    {
        public DeveloperPageViewModel()
        {
            
        }
    }
}
