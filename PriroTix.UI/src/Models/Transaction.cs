/*
 * Holds one transaction record and turns it into display text. The type and subtype strings, with
 * spaces removed (and, for subtypes, hyphens), serve both as keys into the TransactionPage
 * resources and as switch cases that choose whether the gift, reward or sale amount is shown.
 * TransactionValueText looks up a format template and fills in the amount, falling back to default
 * templates chosen by the first non-zero amount. TransactionValue returns the amount alone with a
 * sign. Both read TransactionType and TransactionSubType, which must not be null.
 */
using System;
using PriroTix.UI.Core;
using PriroTix.UI.Helpers;
using AppResources = PriroTix.AppResources;

namespace PriroTix.UI.Models
{
    public class Transaction
    {
        public string CampaignName { get; set; }
        public float GiftDollars { get; set; }
        public float RewardDollars { get; set; }
        public float SaleValue { get; set; }
        public string StoreID { get; set; }
        public string StoreName { get; set; }
        public DateTime TransactionDate { get; set; }
        public string TransactionID { get; set; }
        public string TransactionSubType { get; set; }
        public string FormattedTransactionSubType { get => GetFormattedTransactionSubType(); }
        public string TransactionType { get; set; }
        public string FormattedTransactionType { get => GetFormattedTransactionType(); }
        public string VoucherNumber { get; set; }
        public float VoucherValue { get; set; }

        /// <summary>
        /// The date format comes from the Format resources; if the key is missing, the null format
        /// makes ToString use the general date-time pattern.
        /// </summary>
        public string TransactionDateFormatted
        {
            get
            {
                var str = AppResources.Format.ResourceManager.GetString("Date_FormatString");

                return TransactionDate.ToString(str);
            }
        }

        /// <summary>
        /// Custom transaction value text
        /// </summary>
        public string TransactionValueText { get { return this.GetTransactionValueText(); } }
        /// <summary>
        /// Transaction value only
        /// </summary>
        public string TransactionValue { get { return this.GetTransactionValue(); } }

        /// <summary>
        /// Spaces are removed to build the resource key, e.g. "Top Up" looks up
        /// TransactionType_TopUp; if the entry is missing or empty, the stripped text "TopUp" is
        /// shown instead.
        /// </summary>
        public string GetFormattedTransactionType()
        {
            var orig = this.TransactionType
                .Replace(" ", "");
            var key = "TransactionType_" + orig;
            var formatted = AppResources.TransactionPage
                .ResourceManager.GetString(key) ?? string.Empty;

            formatted = string.IsNullOrEmpty(formatted) ? orig : formatted;

            return formatted;
        }

        /// <summary>
        /// Like GetFormattedTransactionType, but hyphens are also dropped, e.g. "e-Gift Dollars"
        /// becomes eGiftDollars and looks up TransactionSubType_eGiftDollars.
        /// </summary>
        public string GetFormattedTransactionSubType()
        {
            var orig = this.TransactionSubType
                .Replace(" ", "")
                .Replace("-", "");
            var key = "TransactionSubType_" + orig;
            var formatted = AppResources.TransactionPage
                .ResourceManager.GetString(key) ?? string.Empty;

            formatted = string.IsNullOrEmpty(formatted) ? orig : formatted;

            return formatted;
        }

		private string GetTransactionValueText()
		{
			var tranType = this.TransactionType.Replace(" ", "");
			var tranSubType = this.TransactionSubType.Replace(" ", "").Replace("-", "");

			// fs is the resource key of the template. "Dollars" is removed from the subtype,
			// reward subtypes add ApplicationModel's RewardType, and adjustments add Positive or
			// Negative from IsPositiveOrNegative. E.g. an Adjustment with RewardDollars -5 gives
			// Adjustment_Reward_{RewardType}_Negative_FormatString, and a TopUp with GiftDollars
			// gives TopUp_Gift_FormatString.
			var fs = string.Empty;

			if (tranType == "Adjustment")
			{
				fs = tranSubType == "RewardDollars"
						? $"{tranType}_{tranSubType.Replace("Dollars", "")}_{ApplicationModel.Instance.RewardType}_{IsPositiveOrNegative(tranSubType)}_FormatString"
						: $"{tranType}_{tranSubType.Replace("Dollars", "")}_{IsPositiveOrNegative(tranSubType)}_FormatString";
			}
			else
			{
				fs = tranSubType == "RewardDollars"
						? $"{tranType}_{tranSubType.Replace("Dollars", "")}_{ApplicationModel.Instance.RewardType}_FormatString"
						: $"{tranType}_{tranSubType.Replace("Dollars", "")}_FormatString";
			}

			var val = AppResources.TransactionPage.ResourceManager.GetString(fs) ?? string.Empty;
			var formattedValue = string.Empty;

			// Reward, TopUp and Sale types show their own amount as formatted by FormatHelper;
			// every other type picks the amount by subtype.
			switch (tranType)
			{
				case "Reward":
					formattedValue = FormatHelper.FormatRewardValue(this.RewardDollars);
					break;

				case "TopUp":
					formattedValue = FormatHelper.FormatGiftValue(this.GiftDollars);
					break;

				case "Sale":
					formattedValue = FormatHelper.FormatGiftValue(this.SaleValue);
					break;

				default:
					formattedValue = GetTransactionValueForSubType(tranType, tranSubType);
					break;
			}

			// fallback in case nothing matches
			if (val == string.Empty)
			{
				if (this.RewardDollars != 0)
				{
					var posNeg = this.RewardDollars > 0 ? "Positive" : "Negative";

					fs = $"Default_Reward_{ApplicationModel.Instance.RewardType}_{posNeg}_FormatString";
					formattedValue = FormatHelper.FormatRewardValueWithSymbol(GetPositiveValue(this.RewardDollars));
				}
				else if (this.GiftDollars != 0)
				{
					var posNeg = this.GiftDollars > 0 ? "Positive" : "Negative";

					fs = $"Default_Gift_{posNeg}_FormatString";
					formattedValue = FormatHelper.FormatGiftValueWithSymbol(GetPositiveValue(this.GiftDollars));
				}
				else if (this.SaleValue != 0)
				{
					fs = $"Default_Sale_FormatString";
					formattedValue = FormatHelper.FormatGiftValue(this.SaleValue);
				}
                else
                {
                    // All amounts are zero here. A voucher number selects the voucher template and
                    // keeps the value from the switch above; otherwise a zero sale value is shown.
                    if (!string.IsNullOrEmpty(this.VoucherNumber))
                    {
                        fs = $"Redemption_Voucher_FormatString";
                    }
                    else
                    {
                        fs = $"Default_Sale_FormatString";
                        formattedValue = FormatHelper.FormatSaleValue(0f);
                    }
                }

				val = AppResources.TransactionPage.ResourceManager.GetString(fs) ?? string.Empty;
			}

			// If even the fallback key has no entry, val is empty and the result is an empty
			// string.
			return string.Format(val, formattedValue);
		}

        /// <summary>
        /// Gets the same amount as the switch in GetTransactionValueText, then prefixes "+ " or "-
        /// " from the sign of the first non-zero amount, checked in the order reward, gift, sale,
        /// whatever the type.
        /// </summary>
        private string GetTransactionValue()
        {
            var tranType = this.TransactionType.Replace(" ", "");
            var tranSubType = this.TransactionSubType.Replace(" ", "").Replace("-", "");

            var formattedValue = string.Empty;

            switch (tranType)
            {
                case "Reward":
                    formattedValue = FormatHelper.FormatRewardValue(this.RewardDollars);
                    break;

                case "TopUp":
                    formattedValue = FormatHelper.FormatGiftValue(this.GiftDollars);
                    break;

                case "Sale":
                    formattedValue = FormatHelper.FormatGiftValue(this.SaleValue);
                    break;

                default:
                    formattedValue = GetTransactionValueForSubType(tranType, tranSubType);
                    break;
            }

            var posNeg = string.Empty;

			// E.g. a Redemption with RewardDollars -5: the default branch turns -5 into 5 with the
			// reward symbol, and this step prepends "- ".
			if (this.RewardDollars != 0)
			{
				posNeg = this.RewardDollars > 0 ? "+" : "-";

				formattedValue = posNeg + " " + formattedValue;
			}
			else if (this.GiftDollars != 0)
			{
				posNeg = this.GiftDollars > 0 ? "+" : "-";

				formattedValue = posNeg + " " + formattedValue;
			}
			else if (this.SaleValue != 0)
			{
				posNeg = this.SaleValue > 0 ? "+" : "-";

				formattedValue = posNeg + " " + formattedValue;
			}
            else
            {
                // When all three amounts are zero, the switch result is discarded and a zero sale
                // value is returned with no sign.
                formattedValue = FormatHelper.FormatSaleValue(0f);
            }
			
            return formattedValue;
        }

        /// <summary>
        /// Voucher returns an empty string. Any unlisted subtype is handled like Sale and shows the
        /// sale amount.
        /// </summary>
        private string GetTransactionValueForSubType(string transactionType, string transactionSubType)
        {
            var formattedValue = string.Empty;

            switch (transactionSubType)
            {
                case "eGiftDollars":
                case "GiftDollars":
                    formattedValue = FormatHelper.FormatGiftValueWithSymbol(GetPositiveValue(transactionType, this.GiftDollars));
                    break;

                case "RewardDollars":
                    formattedValue = FormatHelper.FormatRewardValueWithSymbol(GetPositiveValue(transactionType, this.RewardDollars));
                    break;

                case "Voucher":
                    break;

                case "Sale":
                default:
                    formattedValue = FormatHelper.FormatGiftValueWithSymbol(GetPositiveValue(transactionType, this.SaleValue));
                    break;
            }

            return formattedValue;
        }

        /// <summary>
        /// Only Redemption, Expiry and Adjustment amounts are flipped to positive; a negative
        /// amount of any other type stays negative. The float is cast to decimal for FormatHelper.
        /// </summary>
        private decimal GetPositiveValue(string transactionType, float value)
        {
            if (value < 0)
            {
                if ((transactionType == "Redemption" || transactionType == "Expiry") || transactionType == "Adjustment")
                {
                    value *= -1f;
                }
            }

            return (decimal)value;
        }

        /// <summary>
        /// Absolute value for the fallback templates, whose key already carries the sign.
        /// </summary>
        private decimal GetPositiveValue(float value)
        {
            if (value < 0)
                value *= -1f;

            return (decimal)value;
        }

        /// <summary>
        /// Zero counts as Positive. The Voucher case never sets the flag, so it always gives
        /// Negative.
        /// </summary>
        private string IsPositiveOrNegative(string transactionSubType)
        {
            var isPositive = false;

            switch (transactionSubType)
            {
                case "eGiftDollars":
                case "GiftDollars":
					isPositive = this.GiftDollars >= 0;
                    break;

                case "RewardDollars":
					isPositive = this.RewardDollars >= 0;
                    break;

                case "Voucher":
                    break;

                case "Sale":
                default:
					isPositive = this.SaleValue >= 0;
                    break;
            }

            return isPositive ? "Positive" : "Negative";
        }
    }
}
