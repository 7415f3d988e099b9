/*
 * Exposes one settable flag that says whether something is valid.
 */
namespace PriroTix.UI.Validations
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
