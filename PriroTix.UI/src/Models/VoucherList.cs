namespace PriroTix.UI.Models
{
    using System.Collections.Generic;
    /// <summary>
    /// The voucher list.
    /// </summary>
    public class VoucherList : List<Voucher>
    {
    }
}
