/*
 * Plain data shapes for member sign-in, card balances, profiles and password changes, plus a
 * converter for gender values. MemberLogin bundles an access token and a refresh token, each with
 * its own expiry, with the member profile and a CardBalance. CardBalance nests gift and reward
 * balances, and two subclasses extend it with an expiry summary or with a profile id and
 * registration flag. GenderEnumConverter takes over reading from StringEnumConverter.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriroTix.UI.Models
{
    public class MemberLogin
    {
        public string Token { get; set; }

        public DateTime TokenExpiry { get; set; }

        public string TokenType { get; set; }

        public string RefreshToken { get; set; }

        public DateTime RefreshTokenExpiry { get; set; }

        public MemberProfileWithRegistrationComplete Profile { get; set; }

        public CardBalance Card { get; set; }
    }

    public class CardBalanceWithExpirySummary : CardBalance
    { 
        public Rewardgiftdollarsexpirysummary RewardGiftDollarsExpirySummary { get; set; }
    }

    /// <summary>
    /// Base shape for both CardBalance subclasses. JoinDate is nullable, so an absent date stays
    /// null rather than becoming DateTime.MinValue.
    /// </summary>
    public class CardBalance
    {
        public CardBalances Balances { get; set; }

        public string CardNumber { get; set; }

        public string CardStatus { get; set; }

        public string RFM_Segment { get; set; }

        public DateTime? JoinDate { get; set; }
    }

    public class CardBalanceWithProfileInfo : CardBalance
    {
        public string ProfileID { get; set; }

        public bool RegistrationComplete { get; set; }
    }

    public class CardBalances
    {
        public GiftBalance Gift { get; set; }

        public RewardBalance Reward { get; set; }
    }

    public class GiftBalance
    {
        public decimal Balance { get; set; }

        public string Currency { get; set; }
    }

    public class RewardBalance
    {
        public decimal Balance { get; set; }

        public decimal BalanceAvailable { get; set; }

        public string Currency { get; set; }

        public decimal RedemptionThreshold { get; set; }
    }

    public class CardDetails
    {
        public string CardNumber { get; set; }

        public string CardStatus { get; set; }

        public decimal GiftDollars { get; set; }

        public decimal RewardDollars { get; set; }

        public bool Invalid_Email { get; set; }

        public string RFM_Segment { get; set; }

        public bool RegistrationComplete { get; set; }
    }

    public class MemberProfileWithCardNumber : MemberProfile
    {
       public string CardNumber { get; set; }       
    }

    public class MemberProfileWithRegistrationComplete : MemberProfile
    {
        public bool RegistrationComplete { get; set; }

    }

    public class MemberProfileDevice
    {
        public DeviceType Type { get; set; }

        public string DeviceId { get; set; }
    }

    public class ChangePasswordData
    {
        public string Password { get; set; }

        public string NewPassword { get; set; }
    }

    public class GenderEnumConverter : StringEnumConverter
    {
        /// <summary>
        /// A null or empty token value returns Gender.Unknown. Otherwise the case-sensitive
        /// Enum.TryParse decides: a member name gives that member, and a numeric string such as "2"
        /// gives the value 2 even if no member has it. If parsing fails, TryParse sets the result
        /// to the enum's default (zero) value. Writing is still done by StringEnumConverter.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var genderResult = Gender.Unknown;
            var result = reader.Value?.ToString();

            if (!string.IsNullOrEmpty(result))
                Enum.TryParse(result, out genderResult);
      

            return genderResult;
        }
    }

    public class ResetPasswordData
    {
        public string NewPassword { get; set; }

        public string RequestRSN { get; set; }
    }
}
