/*
 * Converts a TimeZoneInfo into an IANA-style time zone name. The public extension method checks
 * the operating system at run time. On Windows it hands the zone to a private lookup that maps the
 * zone's Windows Id to one IANA name through a fixed switch table. On any other platform it
 * returns the zone's Id untouched. No state is shared between calls, and on Windows an Id the
 * table does not list comes back as null, so callers must allow for a null result.
 */
using System.Runtime.InteropServices;

namespace Simplicity.Internationalization
{
    /// <summary>
    /// Static class, so its public method can be called as an extension on any TimeZoneInfo, for
    /// example TimeZoneInfo.Local.GetIanaTimeZone(), without creating an instance.
    /// </summary>
    public static class TimeZoneInfoExtension
    {
        /// <summary>
        /// Picks the conversion by platform and returns its result. On Windows, a zone whose Id is
        /// "Tokyo Standard Time" goes through the table and returns "Asia/Tokyo". On Linux, a zone
        /// whose Id is "Asia/Tokyo" is returned as "Asia/Tokyo" with no lookup. Calling it on a
        /// null reference compiles, because it is an extension method, but reading tz.Id then
        /// throws NullReferenceException in either branch.
        /// </summary>
        public static string GetIanaTimeZone(this System.TimeZoneInfo tz)
        {
            // The empty-string start value never reaches the caller: both branches below overwrite
            // it. The result is therefore either a table value, null (unknown Windows Id) or
            // tz.Id, never string.Empty unless tz.Id itself is empty.
            string csTimeZone = string.Empty;

            // The branch depends only on the running operating system, not on what the Id looks
            // like. A Windows-style Id seen on a non-Windows host is returned unchanged. An
            // IANA-style Id such as "Asia/Tokyo" seen on Windows matches no case and yields null.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Whatever the lookup returns, including null for an unlisted Id, is passed
                // straight back with no fallback in this method.
                csTimeZone = GetIanaTimeZoneFromWindowsTimeZoneInfo(tz);
            }
            else
            {
                // No mapping is done off Windows; the zone's own Id is used as the result exactly
                // as it is.
                csTimeZone = tz.Id;
            }

            // A single exit point returns whichever value the platform branch assigned.
            return csTimeZone;
        }

        /// <summary>
        /// Table lookup from a Windows time zone Id to one IANA name, used only on the Windows
        /// branch of GetIanaTimeZone. A C# switch on a string compares by exact, case-sensitive
        /// ordinal equality. So "Tokyo Standard Time" matches but "tokyo standard time" or a
        /// trailing space does not, and either of those falls to the default case.
        /// </summary>
        private static string GetIanaTimeZoneFromWindowsTimeZoneInfo(System.TimeZoneInfo tz)
        {
            // Null is the not-found result; the default case assigns it again, so any Id without a
            // case label returns null.
            string csTimeZone = null;

            // Case order has no effect on the result because each label is a distinct constant.
            // The compiler rejects a duplicate label, so adding a Windows Id that is already
            // present fails to build rather than silently shadowing the earlier entry.
            switch (tz.Id)
            {
                case "Afghanistan Standard Time":
                    csTimeZone = "Asia/Kabul";
                    break;
                case "Alaskan Standard Time":
                    csTimeZone = "America/Anchorage";
                    break;
                case "Aleutian Standard Time":
                    csTimeZone = "America/Adak";
                    break;
                case "Altai Standard Time":
                    csTimeZone = "Asia/Barnaul";
                    break;
                case "Arab Standard Time":
                    csTimeZone = "Asia/Riyadh";
                    break;
                case "Arabian Standard Time":
                    csTimeZone = "Asia/Dubai";
                    break;
                case "Arabic Standard Time":
                    csTimeZone = "Asia/Baghdad";
                    break;
                case "Argentina Standard Time":
                    csTimeZone = "America/Buenos_Aires";
                    break;
                case "Astrakhan Standard Time":
                    csTimeZone = "Europe/Astrakhan";
                    break;
                case "Atlantic Standard Time":
                    csTimeZone = "America/Halifax";
                    break;
                // "AUS Central Standard Time" and "Aus Central W. Standard Time" differ in
                // capitalisation as well as wording. Because matching is case-sensitive, each
                // label must keep its exact spelling to match its Windows Id.
                case "AUS Central Standard Time":
                    csTimeZone = "Australia/Darwin";
                    break;
                case "Aus Central W. Standard Time":
                    csTimeZone = "Australia/Eucla";
                    break;
                case "AUS Eastern Standard Time":
                    csTimeZone = "Australia/Sydney";
                    break;
                case "Azerbaijan Standard Time":
                    csTimeZone = "Asia/Baku";
                    break;
                case "Azores Standard Time":
                    csTimeZone = "Atlantic/Azores";
                    break;
                case "Bahia Standard Time":
                    csTimeZone = "America/Bahia";
                    break;
                case "Bangladesh Standard Time":
                    csTimeZone = "Asia/Dhaka";
                    break;
                case "Belarus Standard Time":
                    csTimeZone = "Europe/Minsk";
                    break;
                case "Bougainville Standard Time":
                    csTimeZone = "Pacific/Bougainville";
                    break;
                case "Canada Central Standard Time":
                    csTimeZone = "America/Regina";
                    break;
                case "Cape Verde Standard Time":
                    csTimeZone = "Atlantic/Cape_Verde";
                    break;
                case "Caucasus Standard Time":
                    csTimeZone = "Asia/Yerevan";
                    break;
                case "Cen. Australia Standard Time":
                    csTimeZone = "Australia/Adelaide";
                    break;
                case "Central America Standard Time":
                    csTimeZone = "America/Guatemala";
                    break;
                case "Central Asia Standard Time":
                    csTimeZone = "Asia/Almaty";
                    break;
                case "Central Brazilian Standard Time":
                    csTimeZone = "America/Cuiaba";
                    break;
                case "Central Europe Standard Time":
                    csTimeZone = "Europe/Budapest";
                    break;
                case "Central European Standard Time":
                    csTimeZone = "Europe/Warsaw";
                    break;
                case "Central Pacific Standard Time":
                    csTimeZone = "Pacific/Guadalcanal";
                    break;
                // "Central Standard Time" and "Central Standard Time (Mexico)" are separate keys.
                // The parenthesised suffix is part of the Id, so America/Chicago and
                // America/Mexico_City are never confused. The Eastern, Mountain and Pacific pairs
                // follow the same pattern.
                case "Central Standard Time":
                    csTimeZone = "America/Chicago";
                    break;
                case "Central Standard Time (Mexico)":
                    csTimeZone = "America/Mexico_City";
                    break;
                case "Chatham Islands Standard Time":
                    csTimeZone = "Pacific/Chatham";
                    break;
                case "China Standard Time":
                    csTimeZone = "Asia/Shanghai";
                    break;
                case "Cuba Standard Time":
                    csTimeZone = "America/Havana";
                    break;
                // Etc/GMT names use the POSIX sign convention, which is inverted from the usual
                // UTC offset. "Etc/GMT+12" is twelve hours behind UTC, so it matches a Windows
                // Dateline zone at UTC−12.
                case "Dateline Standard Time":
                    csTimeZone = "Etc/GMT+12";
                    break;
                case "E. Africa Standard Time":
                    csTimeZone = "Africa/Nairobi";
                    break;
                case "E. Australia Standard Time":
                    csTimeZone = "Australia/Brisbane";
                    break;
                case "E. Europe Standard Time":
                    csTimeZone = "Europe/Chisinau";
                    break;
                case "E. South America Standard Time":
                    csTimeZone = "America/Sao_Paulo";
                    break;
                case "Easter Island Standard Time":
                    csTimeZone = "Pacific/Easter";
                    break;
                case "Eastern Standard Time":
                    csTimeZone = "America/New_York";
                    break;
                case "Eastern Standard Time (Mexico)":
                    csTimeZone = "America/Cancun";
                    break;
                case "Egypt Standard Time":
                    csTimeZone = "Africa/Cairo";
                    break;
                case "Ekaterinburg Standard Time":
                    csTimeZone = "Asia/Yekaterinburg";
                    break;
                case "Fiji Standard Time":
                    csTimeZone = "Pacific/Fiji";
                    break;
                case "FLE Standard Time":
                    csTimeZone = "Europe/Kiev";
                    break;
                case "Georgian Standard Time":
                    csTimeZone = "Asia/Tbilisi";
                    break;
                // "GMT Standard Time" and "Greenwich Standard Time" are distinct Windows Ids with
                // different results: Europe/London and Atlantic/Reykjavik respectively.
                case "GMT Standard Time":
                    csTimeZone = "Europe/London";
                    break;
                case "Greenland Standard Time":
                    csTimeZone = "America/Godthab";
                    break;
                case "Greenwich Standard Time":
                    csTimeZone = "Atlantic/Reykjavik";
                    break;
                case "GTB Standard Time":
                    csTimeZone = "Europe/Bucharest";
                    break;
                case "Haiti Standard Time":
                    csTimeZone = "America/Port-au-Prince";
                    break;
                case "Hawaiian Standard Time":
                    csTimeZone = "Pacific/Honolulu";
                    break;
                case "India Standard Time":
                    // Values are returned exactly as spelled in this table, for example
                    // Asia/Calcutta, Asia/Katmandu, Asia/Rangoon and America/Godthab. A caller
                    // that compares the result against other zone names must match these
                    // spellings.
                    csTimeZone = "Asia/Calcutta";
                    break;
                case "Iran Standard Time":
                    csTimeZone = "Asia/Tehran";
                    break;
                case "Israel Standard Time":
                    csTimeZone = "Asia/Jerusalem";
                    break;
                case "Jordan Standard Time":
                    csTimeZone = "Asia/Amman";
                    break;
                case "Kaliningrad Standard Time":
                    csTimeZone = "Europe/Kaliningrad";
                    break;
                case "Korea Standard Time":
                    csTimeZone = "Asia/Seoul";
                    break;
                case "Libya Standard Time":
                    csTimeZone = "Africa/Tripoli";
                    break;
                case "Line Islands Standard Time":
                    csTimeZone = "Pacific/Kiritimati";
                    break;
                case "Lord Howe Standard Time":
                    csTimeZone = "Australia/Lord_Howe";
                    break;
                case "Magadan Standard Time":
                    csTimeZone = "Asia/Magadan";
                    break;
                case "Magallanes Standard Time":
                    csTimeZone = "America/Punta_Arenas";
                    break;
                case "Marquesas Standard Time":
                    csTimeZone = "Pacific/Marquesas";
                    break;
                case "Mauritius Standard Time":
                    csTimeZone = "Indian/Mauritius";
                    break;
                case "Middle East Standard Time":
                    csTimeZone = "Asia/Beirut";
                    break;
                case "Montevideo Standard Time":
                    csTimeZone = "America/Montevideo";
                    break;
                case "Morocco Standard Time":
                    csTimeZone = "Africa/Casablanca";
                    break;
                case "Mountain Standard Time":
                    csTimeZone = "America/Denver";
                    break;
                case "Mountain Standard Time (Mexico)":
                    csTimeZone = "America/Chihuahua";
                    break;
                case "Myanmar Standard Time":
                    csTimeZone = "Asia/Rangoon";
                    break;
                case "N. Central Asia Standard Time":
                    csTimeZone = "Asia/Novosibirsk";
                    break;
                case "Namibia Standard Time":
                    csTimeZone = "Africa/Windhoek";
                    break;
                case "Nepal Standard Time":
                    csTimeZone = "Asia/Katmandu";
                    break;
                case "New Zealand Standard Time":
                    csTimeZone = "Pacific/Auckland";
                    break;
                case "Newfoundland Standard Time":
                    csTimeZone = "America/St_Johns";
                    break;
                case "Norfolk Standard Time":
                    csTimeZone = "Pacific/Norfolk";
                    break;
                case "North Asia East Standard Time":
                    csTimeZone = "Asia/Irkutsk";
                    break;
                case "North Asia Standard Time":
                    csTimeZone = "Asia/Krasnoyarsk";
                    break;
                case "North Korea Standard Time":
                    csTimeZone = "Asia/Pyongyang";
                    break;
                case "Omsk Standard Time":
                    csTimeZone = "Asia/Omsk";
                    break;
                case "Pacific SA Standard Time":
                    csTimeZone = "America/Santiago";
                    break;
                case "Pacific Standard Time":
                    csTimeZone = "America/Los_Angeles";
                    break;
                case "Pacific Standard Time (Mexico)":
                    csTimeZone = "America/Tijuana";
                    break;
                case "Pakistan Standard Time":
                    csTimeZone = "Asia/Karachi";
                    break;
                case "Paraguay Standard Time":
                    csTimeZone = "America/Asuncion";
                    break;
                case "Qyzylorda Standard Time":
                    csTimeZone = "Asia/Qyzylorda";
                    break;
                case "Romance Standard Time":
                    csTimeZone = "Europe/Paris";
                    break;
                // These three Russia Ids have no "Standard Time" suffix, and the label text must
                // match them literally. "Russia Time Zone 3" maps to Europe/Samara, separate from
                // "Russian Standard Time" below.
                case "Russia Time Zone 10":
                    csTimeZone = "Asia/Srednekolymsk";
                    break;
                case "Russia Time Zone 11":
                    csTimeZone = "Asia/Kamchatka";
                    break;
                case "Russia Time Zone 3":
                    csTimeZone = "Europe/Samara";
                    break;
                case "Russian Standard Time":
                    csTimeZone = "Europe/Moscow";
                    break;
                case "SA Eastern Standard Time":
                    csTimeZone = "America/Cayenne";
                    break;
                case "SA Pacific Standard Time":
                    csTimeZone = "America/Bogota";
                    break;
                case "SA Western Standard Time":
                    csTimeZone = "America/La_Paz";
                    break;
                case "Saint Pierre Standard Time":
                    csTimeZone = "America/Miquelon";
                    break;
                case "Sakhalin Standard Time":
                    csTimeZone = "Asia/Sakhalin";
                    break;
                case "Samoa Standard Time":
                    csTimeZone = "Pacific/Apia";
                    break;
                case "Sao Tome Standard Time":
                    csTimeZone = "Africa/Sao_Tome";
                    break;
                case "Saratov Standard Time":
                    csTimeZone = "Europe/Saratov";
                    break;
                case "SE Asia Standard Time":
                    csTimeZone = "Asia/Bangkok";
                    break;
                case "Singapore Standard Time":
                    csTimeZone = "Asia/Singapore";
                    break;
                case "South Africa Standard Time":
                    csTimeZone = "Africa/Johannesburg";
                    break;
                case "Sri Lanka Standard Time":
                    csTimeZone = "Asia/Colombo";
                    break;
                case "Sudan Standard Time":
                    csTimeZone = "Africa/Khartoum";
                    break;
                case "Syria Standard Time":
                    csTimeZone = "Asia/Damascus";
                    break;
                case "Taipei Standard Time":
                    csTimeZone = "Asia/Taipei";
                    break;
                case "Tasmania Standard Time":
                    csTimeZone = "Australia/Hobart";
                    break;
                case "Tocantins Standard Time":
                    csTimeZone = "America/Araguaina";
                    break;
                case "Tokyo Standard Time":
                    csTimeZone = "Asia/Tokyo";
                    break;
                case "Tomsk Standard Time":
                    csTimeZone = "Asia/Tomsk";
                    break;
                case "Tonga Standard Time":
                    csTimeZone = "Pacific/Tongatapu";
                    break;
                case "Transbaikal Standard Time":
                    csTimeZone = "Asia/Chita";
                    break;
                case "Turkey Standard Time":
                    csTimeZone = "Europe/Istanbul";
                    break;
                case "Turks And Caicos Standard Time":
                    csTimeZone = "America/Grand_Turk";
                    break;
                case "Ulaanbaatar Standard Time":
                    csTimeZone = "Asia/Ulaanbaatar";
                    break;
                // "US Eastern Standard Time" is a different key from "Eastern Standard Time" and
                // returns America/Indianapolis rather than America/New_York.
                case "US Eastern Standard Time":
                    csTimeZone = "America/Indianapolis";
                    break;
                case "US Mountain Standard Time":
                    csTimeZone = "America/Phoenix";
                    break;
                // The plain "UTC" Id maps to "Etc/GMT", a zero offset, so no sign question arises
                // here.
                case "UTC":
                    csTimeZone = "Etc/GMT";
                    break;
                // The sign flips between the Windows Id and the Etc name. "UTC+12" is twelve hours
                // ahead of UTC, which in POSIX form is "Etc/GMT-12". Likewise "UTC-08" becomes
                // "Etc/GMT+8" below.
                case "UTC+12":
                    csTimeZone = "Etc/GMT-12";
                    break;
                case "UTC+13":
                    csTimeZone = "Etc/GMT-13";
                    break;
                case "UTC-02":
                    csTimeZone = "Etc/GMT+2";
                    break;
                case "UTC-08":
                    csTimeZone = "Etc/GMT+8";
                    break;
                case "UTC-09":
                    csTimeZone = "Etc/GMT+9";
                    break;
                case "UTC-11":
                    csTimeZone = "Etc/GMT+11";
                    break;
                case "Venezuela Standard Time":
                    csTimeZone = "America/Caracas";
                    break;
                case "Vladivostok Standard Time":
                    csTimeZone = "Asia/Vladivostok";
                    break;
                case "Volgograd Standard Time":
                    csTimeZone = "Europe/Volgograd";
                    break;
                case "W. Australia Standard Time":
                    csTimeZone = "Australia/Perth";
                    break;
                case "W. Central Africa Standard Time":
                    csTimeZone = "Africa/Lagos";
                    break;
                case "W. Europe Standard Time":
                    csTimeZone = "Europe/Berlin";
                    break;
                case "W. Mongolia Standard Time":
                    csTimeZone = "Asia/Hovd";
                    break;
                case "West Asia Standard Time":
                    csTimeZone = "Asia/Tashkent";
                    break;
                case "West Bank Standard Time":
                    csTimeZone = "Asia/Hebron";
                    break;
                case "West Pacific Standard Time":
                    csTimeZone = "Pacific/Port_Moresby";
                    break;
                case "Yakutsk Standard Time":
                    csTimeZone = "Asia/Yakutsk";
                    break;
                // Reached for any Id with no case above, such as an IANA name or a custom zone Id.
                // The method then returns null rather than throwing.
                default:
                    csTimeZone = null;
                    break;
            }

            // Returns either the single matched IANA name or null. The caller, GetIanaTimeZone,
            // passes this value on unchanged.
            return csTimeZone;
        }
    } 
}
