/*
 * Holds a nullable yes/no result together with a mobile number string.
 */
namespace Simplicity.UI.XF.Popup
{
    public class CustomerNumberUpdateResult
    {
        public bool? Result { get; set; }
        public string MobileNumber { get; set; }
    }
}
