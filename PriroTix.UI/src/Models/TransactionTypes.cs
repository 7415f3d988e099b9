using System.Runtime.Serialization;

namespace PriroTix.UI.Models
{
    /// <summary>
    /// Transaction types
    /// </summary>
    public enum TransactionTypes
    {
        /// <summary>
        /// Sale
        /// </summary>
        [EnumMember(Value = "SALE")]
        Sale,

        /// <summary>
        /// Reward
        /// </summary>
        [EnumMember(Value = "RWDS")]
        Reward,

        /// <summary>
        /// Adjustment
        /// </summary>
        [EnumMember(Value = "ADJU")]
        Adjustment,

        /// <summary>
        /// Redemption
        /// </summary>
        [EnumMember(Value = "REDM")]
        Redemption,

        /// <summary>
        /// Bonus
        /// </summary>
        [EnumMember(Value = "BONU")]
        Bonus,

        /// <summary>
        /// Expiry
        /// </summary>
        [EnumMember(Value = "EXPR")]
        Expiry,

        /// <summary>
        /// TopUp
        /// </summary>
        [EnumMember(Value = "TOPU")]
        TopUp,

        /// <summary>
        /// Reversal
        /// </summary>
        [EnumMember(Value = "RSLD")]
        Reversal,

        /// <summary>
        /// Program Admin
        /// </summary>
        [EnumMember(Value = "PROA")]
        ProgramAdmin,

        /// <summary>
        /// Store
        /// </summary>
        [EnumMember(Value = "STOA")]
        Store,

        /// <summary>
        /// Stored value account overseer (SVAO) account/balance/webservice
        /// </summary>
        [EnumMember(Value = "CORA")]
        Corporate,

        /// <summary>
        /// Delivery fee
        /// </summary>
        [EnumMember(Value = "DELY")]
        DeliveryFee,
    }
}
