/*
 * Formats reward, gift, sale and energy amounts for display, using format strings and templates
 * from the Format resources. ApplicationModel.Instance.RewardType picks both the numeric format
 * key for rewards and whether a currency or points symbol is shown.
 * ApplicationModel.Instance.EnergyUnit picks the energy template. Negative amounts are formatted
 * as their absolute value and a leading "-" is added afterwards, so the sign comes before any
 * symbol. The float overloads convert to decimal and hand off to the symbol-adding variants.
 */
using PriroTix.AppResources;
using PriroTix.UI.Models;
using PriroTix.UI.Core;
using Peltebex.NornenorSettings.Models;
using System;

namespace PriroTix.UI.Helpers
{
	public static class FormatHelper
	{
		public static string FormatRewardValue(decimal value)
		{
			var isNegative = value < 0;
			string returnString;

			// The format key is built from the enum name; for example, RewardType Value gives
			// "FormatString_Reward_Value".
			string formatString = Format.ResourceManager.GetString($"FormatString_Reward_{ApplicationModel.Instance.RewardType}");

			if (isNegative)
			{
				value = value * -1;
				// decimal.ToString with a format string uses the current culture, so digit
				// grouping and decimal separators follow the device locale.
				var valueString = value.ToString(formatString);
				returnString = "-" + valueString;
			}
			else
			{
				var valueString = value.ToString(formatString);
				returnString = valueString;
			}

			return returnString;
		}

		public static string FormatRewardValueWithSymbol(decimal value)
		{
			var isNegative = value < 0;
			string returnString;

			RewardBalanceTypes rewardType = ApplicationModel.Instance.RewardType;

			string formatString = Format.ResourceManager.GetString($"FormatString_Reward_{rewardType}");

			// Only the Value reward type uses the currency symbol; every other type gets the
			// points symbol.
			string symbol = rewardType == RewardBalanceTypes.Value ? Format.Currency_Symbol : Format.RewardSymbol_Points;

			if (isNegative)
			{
				value = value * -1;
				var valueString = value.ToString(formatString);
				// The RewardValue_{type} template gets the symbol as its first argument and the
				// number as its second. The "-" is placed before the whole filled template, so -5
				// becomes "-" followed by the template result for "5".
				returnString = "-" + String.Format(Format.ResourceManager.GetString($"RewardValue_{rewardType}"), symbol, valueString);
			}
			else
			{
				var valueString = value.ToString(formatString);
				returnString = String.Format(Format.ResourceManager.GetString($"RewardValue_{rewardType}"), symbol, valueString);
			}

			return returnString;
		}

		public static string FormatGiftValue(decimal value)
		{
			var isNegative = value < 0;
			string returnString;

			if (isNegative)
			{
				value = value * -1;
				var valueString = value.ToString(Format.FormatString_Gift_Currency);
				returnString = "-" + valueString;
			}
			else
			{
				var valueString = value.ToString(Format.FormatString_Gift_Currency);
				returnString = valueString;
			}

			return returnString;
		}

		/// <summary>
		/// This is an extension method, so it can also be called as
		/// amount.FormatGiftValueWithSymbol().
		/// </summary>
		public static string FormatGiftValueWithSymbol(this decimal value)
		{
			var isNegative = value < 0;
			string returnString;

			string formatString = Format.FormatString_Gift_Currency;

			string symbol = Format.Currency_Symbol;

			if (isNegative)
			{
				value = value * -1;
				var valueString = value.ToString(formatString);
				returnString = "-" + String.Format(Format.GiftValue_Currency, symbol, valueString);
			}
			else
			{
				var valueString = value.ToString(formatString);
				returnString = String.Format(Format.GiftValue_Currency, symbol, valueString);
			}

			return returnString;
		}

		public static string FormatSaleValue(decimal value)
		{
			return FormatGiftValueWithSymbol(value);
		}

		public static string FormatSaleValue(float value)
		{
			return FormatGiftValueWithSymbol((decimal)value);
		}

		/// <summary>
		/// Unlike the decimal overload, which returns only the number, this overload returns the
		/// value with its currency symbol.
		/// </summary>
		public static string FormatGiftValue(float value)
		{
			return FormatGiftValueWithSymbol((decimal)value);
		}

		/// <summary>
		/// Likewise, this returns the reward with its symbol, unlike FormatRewardValue(decimal),
		/// which returns the number alone.
		/// </summary>
		public static string FormatRewardValue(float value)
		{
			return FormatRewardValueWithSymbol((decimal)value);
		}

		public static string FormatEnergy(decimal value)
		{
			return value.ToString(Format.Energy_FormatString);
		}

		public static string FormatEnergyWithSymbol(this decimal value)
		{
			// Any unit other than KJ or Kal falls back to the KJ template, the same as KJ itself.
			if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KJ)
			{
				return String.Format(Format.EnergyKJ_FormatString, value.ToString(Format.Energy_FormatString));
			}
			else if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.Kal)
			{
				return String.Format(Format.EnergyKal_FormatString, value.ToString(Format.Energy_FormatString));
			}
			else
			{
				return String.Format(Format.EnergyKJ_FormatString, value.ToString(Format.Energy_FormatString));
			}
		}

		/// <summary>
		/// Uses the same unit selection as FormatEnergyWithSymbol, but formats the number with
		/// EnergyAlt_FormatString.
		/// </summary>
		public static string FormatEnergyAltWithSymbol(decimal value)
		{
			if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KJ)
			{
				return String.Format(Format.EnergyKJ_FormatString, value.ToString(Format.EnergyAlt_FormatString));
			}
			else if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.Kal)
			{
				return String.Format(Format.EnergyKal_FormatString, value.ToString(Format.EnergyAlt_FormatString));
			}
			else
			{
				return String.Format(Format.EnergyKJ_FormatString, value.ToString(Format.EnergyAlt_FormatString));
			}
		}
	}
}
