/*
 * Pairs a PageType with a title for one home menu entry.
 */
namespace PriroTix.UI.Core
{
    public class HomeMenuItem
    {        
        public PageType Id { get; set; }
        public string Title { get; set; }
    }    
}
