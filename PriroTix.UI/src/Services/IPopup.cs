/*
 * Lets a popup respond to a back action through one call.
 */
namespace PriroTix.UI.Services
{
    public interface IPopup
    {
        void BackAction();
    }
}
