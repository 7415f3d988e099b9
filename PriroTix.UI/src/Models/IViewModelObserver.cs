namespace PriroTix.UI.Models
{
    /// <summary>
    /// Marks a page that keeps its view model (binding context) after it leaves the stack:
    /// NavigationHelper does not dispose it.
    /// </summary>
    public interface IViewModelObserver
    {
    }
}
