/*
 * Tells a list item its index and whether it is the last item.
 */
namespace PriroTix.UI.TemplateSelectors
{
    public interface IListPosition
    {
        int ItemIndex { get; }

        bool IsLastItem { get; }
    }
}
