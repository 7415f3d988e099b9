/*
 * Names three contact actions: email, phone and web.
 */
namespace PriroTix.UI.ViewModels
{
    public enum ActionType
    {
        Email,
        Phone,
        Web
    }
}
