/*
 * Turns a menu item's nutrition into the energy figure and unit text chosen by the
 * application-wide EnergyUnit setting. It picks either the kilojoule or the kilocalorie field,
 * together with the matching resource strings.
 */
using PriroTix.AppResources;
using PriroTix.UI.Models;
using Peltebex.Order.Models;
using Peltebex.NornenorSettings.Models;
using PriroTix.UI.Core;

namespace PriroTix.UI.Helpers
{
    public static class NutritionHelper
    {
        public static decimal GetEnergyValue(this MenuNutrition menuNutrition)
        {
            decimal energyValue = 0;
            if (menuNutrition != null)
            {
                // Null nutrition, or a unit other than KJ and KCal, leaves the result at 0.
                if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KJ)
                {
                    energyValue = menuNutrition.EnergyKj;
                }
                else if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KCal)
                {
                    energyValue = menuNutrition.EnergyKcal;
                }
            }

            return energyValue;
        }

        public static string GetEnergySymbol()
        {
            string energyText;
            switch (ApplicationModel.Instance.EnergyUnit)
            {
                case EnergyUnits.KCal:
                    energyText = Format.EnergyKal_Symbol;
                    break;
                // Any unit other than KCal shows the kJ symbol, including a unit for which
                // GetEnergyValue returns 0.
                default:
                    energyText = Format.EnergyKJ_Symbol;
                    break;
            }

            return energyText;
        }

        public static string GetEnergyValueWithSymbol(MenuNutrition menuNutrition)
        {
            string energyValue = string.Empty;
            if (menuNutrition != null)
            {
                if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KJ)
                {
                    // The number is first formatted with the shared EnergyAlt pattern and then
                    // placed into the unit-specific format string; null nutrition or any other
                    // unit gives an empty string.
                    energyValue = string.Format(Format.EnergyKJ_FormatString, menuNutrition.EnergyKj.ToString(Format.EnergyAlt_FormatString));
                }

                if (ApplicationModel.Instance.EnergyUnit == EnergyUnits.KCal)
                {
                    energyValue = string.Format(Format.EnergyKal_FormatString, menuNutrition.EnergyKcal.ToString(Format.EnergyAlt_FormatString));
                }
            }

            return energyValue;
        }
    }
}
