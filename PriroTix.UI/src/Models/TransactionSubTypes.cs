using System.Runtime.Serialization;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Transaction subtypes
    /// </summary>
    public enum TransactionSubTypes
    {
        /// <summary>
        /// Reward dollars
        /// </summary>
        [EnumMember(Value = "RDOL")]
        RewardDollars, 

        /// <summary>
        /// Gift dollars
        /// </summary>
        [EnumMember(Value = "GDOL")]
        GiftDollars,

        /// <summary>
        /// eGift dollars
        /// </summary>
        [EnumMember(Value = "EGIF")]
        eGiftDollars,

        /// <summary>
        /// Sale
        /// </summary>
        [EnumMember(Value = "SALE")]
        Sale,

        /// <summary>
        /// Voucher
        /// </summary>
        [EnumMember(Value = "VOUC")]
        Voucher,

        /// <summary>
        /// Delivery fee
        /// </summary>
        [EnumMember(Value = "CHRG")]
        DeliveryFee,

        /// <summary>
        /// Reversal sale
        /// </summary>
        [EnumMember(Value = "RSAL")]
        ReversalSale,

        /// <summary>
        /// Reversal reward dollars
        /// </summary>
        [EnumMember(Value = "RRDL")]
        ReversalRewardDollars,

        /// <summary>
        /// Reversal gift dollars
        /// </summary>
        [EnumMember(Value = "RGDL")]
        ReversalGiftDollars,

        /// <summary>
        /// Reversal eGift dollars
        /// </summary>
        [EnumMember(Value = "REGF")]
        ReversaleGiftDollars,

        /// <summary>
        /// Reversal voucher
        /// </summary>
        [EnumMember(Value = "RVOU")]
        ReversalVoucher,

        /// <summary>
        /// Reversal delivery fee
        /// </summary>
        [EnumMember(Value = "RCHG")]
        ReversalDeliveryFee,

        /// <summary>
        /// Refund sale 
        /// </summary>
        [EnumMember(Value = "RFSL")]
        RefundSale,

        /// <summary>
        /// Refund reward dollars 
        /// </summary>
        [EnumMember(Value = "RFRD")]
        RefundRewardDollars,

        /// <summary>
        /// Refund gift dollars 
        /// </summary>
        [EnumMember(Value = "RFGD")]
        RefundGiftDollars,

        /// <summary>
        /// Void eGift dollars
        /// </summary>
        [EnumMember(Value = "VGFT")]
        VoideGiftDollars,

        /// <summary>
        /// Void gift dollars
        /// </summary>
        [EnumMember(Value = "VGFD")]
        VoidGiftDollars,

        /// <summary>
        /// Void reward dollars
        /// </summary>
        [EnumMember(Value = "VRDL")]
        VoidRewardDollars,

        /// <summary>
        /// Void sale
        /// </summary>
        [EnumMember(Value = "VSAL")]
        VoidSale,

        /// <summary>
        /// Void voucher
        /// </summary>
        [EnumMember(Value = "VVOU")]
        VoidVoucher,

        /// <summary>
        /// Void delivery fee
        /// </summary>
        [EnumMember(Value = "VCHG")]
        VoidDeliveryFee,
    }
}
