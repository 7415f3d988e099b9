/*
 * Holds a customer's first and last name and joins them for display.
 */
using PriroTix.UI.Models;

namespace PriroTix.UI.ViewModels
{
    public class CustomerNameModel : ExtendedBindableObject
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// A null part becomes empty, so FirstName "Ann" with a null LastName gives "Ann ".
        /// </summary>
        public string FullName => FirstName + " " + LastName;
    }
}
