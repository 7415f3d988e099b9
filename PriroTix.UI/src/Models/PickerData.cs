/*
 * Key and display value pair for one picker option.
 */
namespace PriroTix.UI.Models
{
    public class PickerData
    {
        public string Value { get; set; }
        public string Key { get; set; }
    }
}
