/*
 * An order view model subclass adding no members to its base.
 */
namespace PriroTix.UI.ViewModels
{
    public class BaseFindPeltebexViewModel : BaseOrderViewModel
    {
    }
}
