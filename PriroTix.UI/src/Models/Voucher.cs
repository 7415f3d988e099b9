/*
 * A voucher offer held as a cart discount item. It carries validity dates, codes and texts,
 * images, the channels it is available for, and an end-of-list paging marker. ValidToFormatted
 * turns the end date into display text.
 */
namespace PriroTix.UI.Models
{
    using System;
    using PriroTix.AppResources;

    public class Voucher : CartDiscountItem
    {
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string VoucherCode { get; set; }
        public string VoucherConditions { get; set; }
        public string VoucherDescription { get; set; }
        public string VoucherPLU { get; set; }
        public string VoucherTitle { get; set; }
        public string VoucherType { get; set; }
        public string VoucherImageURL { get; set; }
        public VoucherImages Images { get; set; }
        public VoucherAvailableFor AvailableFor { get; set; }
        public string VoucherRedemptionTitle { get; set; }
        public string VoucherRedemptionDescription { get; set; }
        public string VoucherOffset { get; set; }
        public bool EndOfList { get; set; }

        public string ValidToFormatted 
        {
            get 
            {
                // MinValue, the default when no end date was set, gives an empty string instead of
                // a formatted year-one date.
                if (ValidTo != DateTime.MinValue)
                {
                    return ValidTo.ToString(Format.Date_FormatString);
                }

                return string.Empty;
            }
        }
    }
}
