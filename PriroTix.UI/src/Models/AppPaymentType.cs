namespace PriroTix.UI.Models
{
    /// <summary>
    /// Payment source for an order; CreditCardNornenor splits between both.
    /// </summary>
    public enum AppPaymentType
    {
        CreditCard,
        Nornenor,
        CreditCardNornenor
    }
}
