/*
 * Turns IANA time zone names into Windows time zone ids, and into TimeZoneInfo objects, by exact,
 * case-sensitive lookup in two hand-written switch tables. GetWindowsTimeZoneFromIanaTimeZone only
 * looks up the Windows id string and returns null for a name it does not know.
 * GetTimeZoneInfoFromIanaTimeZone checks the operating system on every call. On Windows it uses
 * the private switch, which resolves the matched Windows id through
 * TimeZoneInfo.FindSystemTimeZoneById. Elsewhere it passes the IANA name straight to that same
 * method. The two switches carry parallel keys and targets, and the class keeps no state, so calls
 * need no particular order.
 */
namespace Simplicity.Internationalization
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Static holder with no fields, so there is nothing to initialise, cache or lock, and
    /// concurrent callers cannot interfere with one another. Its knowledge lives entirely in the
    /// case labels of the two switch statements below. Adding or renaming a zone means editing
    /// string literals in both places, because neither switch reads from the other. A zone edited
    /// in one switch and not the other makes the two public methods disagree.
    /// </summary>
    public static class TimeZoneConverter
    {
        /// <summary>
        /// Pure table lookup from an IANA name to a Windows id string; it never consults the
        /// operating system, so it returns the same answer on every platform. The result is the
        /// literal assigned by the matching case, or null from the default branch when no label
        /// equals the input. For example, "Europe/Berlin" yields "W. Europe Standard Time", while
        /// "europe/berlin" yields null because the comparison is case-sensitive. Callers that go on
        /// to build a TimeZoneInfo from the result must handle the null first.
        /// </summary>
        public static string GetWindowsTimeZoneFromIanaTimeZone(string ianaTimeZone)
        {
            // The string.Empty start value never reaches the caller: every case label assigns a
            // literal and the default branch assigns null, so one of those assignments overwrites
            // it on every path before the return.
            string windowsTimeZone = string.Empty;
            // C# string switches compare with ordinal, case-sensitive equality, so the input must
            // match a label character for character, with no trimming, case folding or alias
            // resolution. A null argument matches no label and falls to default instead of
            // throwing. The compiler rejects duplicate case labels, so adding a key that already
            // exists fails to build instead of silently shadowing the earlier entry.
            switch (ianaTimeZone)
            {
                // African keys start here, sorted by name. Sorting only helps readers find
                // entries, because a string switch does not depend on label order. A new key can
                // be inserted in alphabetical order without changing how any other key resolves.
                case "Africa/Abidjan":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Africa/Accra is one of thirteen Africa/ keys in this block that resolve to
                // "Greenwich Standard Time". Atlantic/Reykjavik, Atlantic/St_Helena and Iceland
                // resolve to it as well. That id is distinct from "GMT Standard Time", which the
                // European and some Atlantic keys use, so the two must not be swapped during
                // edits.
                case "Africa/Accra":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Africa/Addis_Ababa is the first of the keys sent to "E. Africa Standard Time".
                // Later ones include Nairobi, Kampala, Mogadishu, Juba, Antarctica/Syowa, several
                // Indian/ island keys and Etc/GMT-3. Tracing "Africa/Addis_Ababa": the label
                // matches, the literal is assigned, break leaves the switch, and the method
                // returns "E. Africa Standard Time".
                case "Africa/Addis_Ababa":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                // Africa/Algiers starts the group that goes to "W. Central Africa Standard Time".
                // Lagos, Kinshasa, Luanda, Tunis and Etc/GMT-1 share that target, so a change to
                // this id would need repeating across many labels here and in the TimeZoneInfo
                // switch.
                case "Africa/Algiers":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                // Africa/Asmara and the next label, Africa/Asmera, are two spellings that both
                // resolve to "E. Africa Standard Time". Because matching is exact, each spelling
                // needs its own label; removing either one would make that spelling return null.
                case "Africa/Asmara":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Asmera":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                // Africa/Bamako follows the same Greenwich Standard Time mapping as Abidjan and
                // Accra above. A caller that receives this string and passes it to
                // TimeZoneInfo.FindSystemTimeZoneById will get the Windows zone of that name only
                // where the system defines it.
                case "Africa/Bamako":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Bangui":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Banjul":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Bissau":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Africa/Blantyre is one of the keys resolved to "South Africa Standard Time".
                // Harare, Johannesburg, Lusaka, Maputo, Maseru, Mbabane, Gaborone, Kigali,
                // Bujumbura, Lubumbashi and Etc/GMT-2 share it.
                case "Africa/Blantyre":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Brazzaville":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Bujumbura":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                // Africa/Cairo has a Windows id of its own, "Egypt Standard Time". The bare key
                // Egypt, further down, maps to the same id, so both spellings give identical
                // results.
                case "Africa/Cairo":
                    windowsTimeZone = "Egypt Standard Time";
                    break;

                // Africa/Casablanca and Africa/El_Aaiun both resolve to "Morocco Standard Time".
                // Those two keys are the only ones in this table with that target.
                case "Africa/Casablanca":
                    windowsTimeZone = "Morocco Standard Time";
                    break;

                // Africa/Ceuta sits in the Africa block but is sent to "Romance Standard Time",
                // the same Windows id used for Europe/Paris, Europe/Madrid, Europe/Brussels and
                // Europe/Copenhagen. The region prefix of a key therefore says nothing reliable
                // about which Windows id it gets.
                case "Africa/Ceuta":
                    windowsTimeZone = "Romance Standard Time";
                    break;

                case "Africa/Conakry":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Dakar":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Dar_es_Salaam":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Djibouti":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Douala":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                // Africa/El_Aaiun shares the Morocco target with Africa/Casablanca. Tracing it:
                // the label matches and "Morocco Standard Time" is returned.
                case "Africa/El_Aaiun":
                    windowsTimeZone = "Morocco Standard Time";
                    break;

                case "Africa/Freetown":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Gaborone":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Harare":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Johannesburg":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                // Africa/Juba resolves to "E. Africa Standard Time", while the Africa/Khartoum
                // label just below has its own "Sudan Standard Time". The two keys therefore
                // produce different Windows zones.
                case "Africa/Juba":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Kampala":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                // Africa/Khartoum is the only key in the table that goes to "Sudan Standard Time".
                // On a system without that id, a caller that resolves this string with
                // FindSystemTimeZoneById gets TimeZoneNotFoundException.
                case "Africa/Khartoum":
                    windowsTimeZone = "Sudan Standard Time";
                    break;

                case "Africa/Kigali":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Kinshasa":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Lagos":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Libreville":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Lome":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Luanda":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Lubumbashi":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Lusaka":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Malabo":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Maputo":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Maseru":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Mbabane":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Africa/Mogadishu":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Monrovia":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Nairobi":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Africa/Ndjamena":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Niamey":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Africa/Nouakchott":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Ouagadougou":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                case "Africa/Porto-Novo":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                // Africa/Sao_Tome is the only key resolved to "Sao Tome Standard Time". The other
                // Gulf of Guinea keys above, such as Libreville, Malabo and Douala, go to the W.
                // Central Africa id instead.
                case "Africa/Sao_Tome":
                    windowsTimeZone = "Sao Tome Standard Time";
                    break;

                // Africa/Timbuktu is an alternate key that resolves like Bamako to "Greenwich
                // Standard Time". It is kept as its own label because the switch performs no alias
                // lookup.
                case "Africa/Timbuktu":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Africa/Tripoli and the bare key Libya both resolve to "Libya Standard Time".
                // Tunis, next, goes to the W. Central Africa id instead.
                case "Africa/Tripoli":
                    windowsTimeZone = "Libya Standard Time";
                    break;

                case "Africa/Tunis":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                // Africa/Windhoek is the only key with "Namibia Standard Time" and the last
                // Africa/ label. America/ keys begin right after it.
                case "Africa/Windhoek":
                    windowsTimeZone = "Namibia Standard Time";
                    break;

                // America/Adak, America/Atka and US/Aleutian all resolve to "Aleutian Standard
                // Time". Tracing "US/Aleutian" later in the switch reaches the same literal, so
                // the three spellings are interchangeable for callers.
                case "America/Adak":
                    windowsTimeZone = "Aleutian Standard Time";
                    break;

                // America/Anchorage starts the "Alaskan Standard Time" group. Juneau, Metlakatla,
                // Nome, Sitka, Yakutat and US/Alaska join it; Adak above is kept apart on the
                // Aleutian id.
                case "America/Anchorage":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                // America/Anguilla is the first of many Caribbean and South American keys mapped
                // to "SA Western Standard Time". That is one of the most shared targets here:
                // Aruba, Barbados, La_Paz, Manaus, Puerto_Rico, Santo_Domingo, Brazil/West and
                // Etc/GMT+4 are among its keys.
                case "America/Anguilla":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Antigua":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Araguaina is the only key sent to "Tocantins Standard Time". Nearby
                // Brazilian keys such as Belem and Fortaleza go to "SA Eastern Standard Time"
                // instead.
                case "America/Araguaina":
                    windowsTimeZone = "Tocantins Standard Time";
                    break;

                // The America/Argentina/ sub-folder has thirteen keys, from Buenos_Aires to
                // Ushuaia, and every one of them resolves to "Argentina Standard Time".
                // America/Buenos_Aires, Catamarca, Cordoba, Jujuy, Mendoza and Rosario, without
                // the sub-folder, resolve to the same id, so both forms of a city name give equal
                // results.
                case "America/Argentina/Buenos_Aires":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Catamarca":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                // America/Argentina/ComodRivadavia has no separate city spelling elsewhere in the
                // table, yet it still maps to the same Argentina id as its neighbours.
                case "America/Argentina/ComodRivadavia":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Cordoba":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Jujuy":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/La_Rioja":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Mendoza":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Rio_Gallegos":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Salta":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/San_Juan":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/San_Luis":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Argentina/Tucuman":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                // America/Argentina/Ushuaia closes the Argentina sub-folder. The next label
                // returns to the flat America/ list, where sorting resumes at Aruba.
                case "America/Argentina/Ushuaia":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Aruba":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Asuncion is the only key with "Paraguay Standard Time".
                case "America/Asuncion":
                    windowsTimeZone = "Paraguay Standard Time";
                    break;

                // America/Atikokan resolves to "SA Pacific Standard Time", the same id as Bogota,
                // Lima, Panama, Jamaica, Cayman, Coral_Harbour, EST and Etc/GMT+5. The table
                // therefore treats these keys as one Windows zone, even though Atikokan sits in a
                // region whose neighbours such as Toronto go to "Eastern Standard Time".
                case "America/Atikokan":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Atka":
                    windowsTimeZone = "Aleutian Standard Time";
                    break;

                // America/Bahia is the only key with "Bahia Standard Time". Compare Bahia_Banderas
                // below, whose similar name points to a Mexican id.
                case "America/Bahia":
                    windowsTimeZone = "Bahia Standard Time";
                    break;

                // America/Bahia_Banderas goes to "Central Standard Time (Mexico)", as do Merida,
                // Mexico_City, Monterrey and Mexico/General. The parenthesised suffix is part of
                // the Windows id and must be kept exactly, or a later FindSystemTimeZoneById call
                // will not find it.
                case "America/Bahia_Banderas":
                    windowsTimeZone = "Central Standard Time (Mexico)";
                    break;

                case "America/Barbados":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Belem starts the "SA Eastern Standard Time" group. Cayenne, Fortaleza,
                // Maceio, Paramaribo, Recife, Santarem, Antarctica/Palmer, Antarctica/Rothera,
                // Atlantic/Stanley and Etc/GMT+3 join it.
                case "America/Belem":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                // America/Belize opens the "Central America Standard Time" group. Costa_Rica,
                // El_Salvador, Guatemala, Managua, Tegucigalpa, Pacific/Galapagos and Etc/GMT+6
                // share it, so the Galapagos key resolves like a Central American city.
                case "America/Belize":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                case "America/Blanc-Sablon":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Boa_Vista":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Bogota":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                // America/Boise goes to "Mountain Standard Time", the daylight-saving US mountain
                // id. The id "US Mountain Standard Time", used for Phoenix and MST, is a different
                // Windows zone, so the two literals must not be confused.
                case "America/Boise":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "America/Buenos_Aires":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Cambridge_Bay":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                // America/Campo_Grande and America/Cuiaba both go to "Central Brazilian Standard
                // Time". They are the only two keys with that target.
                case "America/Campo_Grande":
                    windowsTimeZone = "Central Brazilian Standard Time";
                    break;

                // America/Cancun is the only key with "Eastern Standard Time (Mexico)". Without
                // the suffix, the literal would name the US eastern zone instead.
                case "America/Cancun":
                    windowsTimeZone = "Eastern Standard Time (Mexico)";
                    break;

                // America/Caracas is the only key resolved to "Venezuela Standard Time".
                case "America/Caracas":
                    windowsTimeZone = "Venezuela Standard Time";
                    break;

                case "America/Catamarca":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Cayenne":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "America/Cayman":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                // America/Chicago starts the US "Central Standard Time" group. Winnipeg,
                // Indiana/Knox, Indiana/Tell_City, Knox_IN, Matamoros, Menominee, the three
                // North_Dakota keys, Rainy_River, Rankin_Inlet, Resolute, Canada/Central, CST6CDT,
                // US/Central and US/Indiana-Starke also land there.
                case "America/Chicago":
                    windowsTimeZone = "Central Standard Time";
                    break;

                // America/Chihuahua and America/Mazatlan, plus Mexico/BajaSur, go to "Mountain
                // Standard Time (Mexico)". America/Ojinaga, also in Chihuahua state, is sent to
                // the US "Mountain Standard Time" instead, so neighbouring Mexican keys can
                // resolve to different Windows zones.
                case "America/Chihuahua":
                    windowsTimeZone = "Mountain Standard Time (Mexico)";
                    break;

                case "America/Coral_Harbour":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Cordoba":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Costa_Rica":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                // America/Creston resolves to "US Mountain Standard Time", the id shared with
                // Phoenix, Dawson_Creek, Fort_Nelson, Hermosillo, MST, US/Arizona and Etc/GMT+7. A
                // Canadian or Mexican key in that group still gets the id prefixed "US".
                case "America/Creston":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                case "America/Cuiaba":
                    windowsTimeZone = "Central Brazilian Standard Time";
                    break;

                case "America/Curacao":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Danmarkshavn resolves to the plain "UTC" id, like Antarctica/Troll and
                // the Etc/UTC family. Scoresbysund and Godthab, in the same region, go elsewhere,
                // so this key is not grouped with them.
                case "America/Danmarkshavn":
                    windowsTimeZone = "UTC";
                    break;

                // America/Dawson, Whitehorse, Canada/Yukon and Vancouver all go to "Pacific
                // Standard Time". That is the same id as America/Los_Angeles, PST8PDT and the
                // US/Pacific keys.
                case "America/Dawson":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "America/Dawson_Creek":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                case "America/Denver":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "America/Detroit":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Dominica":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Edmonton":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                // America/Eirunepe, Porto_Acre, Rio_Branco and Brazil/Acre all resolve to "SA
                // Pacific Standard Time". These western Brazilian keys therefore share a Windows
                // zone with Bogota and Lima rather than with Sao_Paulo.
                case "America/Eirunepe":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/El_Salvador":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                // America/Ensenada, Santa_Isabel, Tijuana and Mexico/BajaNorte go to "Pacific
                // Standard Time (Mexico)". The suffix separates this id from the US Pacific zone
                // that Los_Angeles receives.
                case "America/Ensenada":
                    windowsTimeZone = "Pacific Standard Time (Mexico)";
                    break;

                case "America/Fort_Nelson":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                // America/Fort_Wayne goes to "US Eastern Standard Time", the id shared with
                // Indianapolis, Indiana/Indianapolis, Indiana/Marengo, Indiana/Vevay and
                // US/East-Indiana. Detroit, New_York and the other Indiana keys use "Eastern
                // Standard Time", a different zone.
                case "America/Fort_Wayne":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                case "America/Fortaleza":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "America/Glace_Bay":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                // America/Godthab is the only key resolved to "Greenland Standard Time".
                case "America/Godthab":
                    windowsTimeZone = "Greenland Standard Time";
                    break;

                case "America/Goose_Bay":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                // America/Grand_Turk is the only key with "Turks And Caicos Standard Time". The
                // capital A in "And" belongs to the literal; because Windows id matching is exact
                // in this code path, changing it would break the lookup in the TimeZoneInfo
                // switch.
                case "America/Grand_Turk":
                    windowsTimeZone = "Turks And Caicos Standard Time";
                    break;

                case "America/Grenada":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Guadeloupe":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Guatemala":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                case "America/Guayaquil":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Guyana":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Halifax leads the "Atlantic Standard Time" group. Glace_Bay, Goose_Bay,
                // Moncton, Thule, Atlantic/Bermuda and Canada/Atlantic join it.
                case "America/Halifax":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                // America/Havana and the bare key Cuba both resolve to "Cuba Standard Time".
                case "America/Havana":
                    windowsTimeZone = "Cuba Standard Time";
                    break;

                case "America/Hermosillo":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                // The eight America/Indiana/ keys spread over three Windows ids. Indianapolis,
                // Marengo and Vevay go to "US Eastern Standard Time". Knox and Tell_City go to
                // "Central Standard Time". Petersburg, Vincennes and Winamac go to "Eastern
                // Standard Time". A caller cannot infer the Windows id from the Indiana/ prefix
                // alone; each label has to be read individually.
                case "America/Indiana/Indianapolis":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                // America/Indiana/Knox goes to the US central id, as do America/Knox_IN and
                // US/Indiana-Starke further on, so all three spellings agree.
                case "America/Indiana/Knox":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Indiana/Marengo":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                // America/Indiana/Petersburg is one of the Indiana keys sent to plain "Eastern
                // Standard Time" rather than the "US Eastern" variant chosen for Indianapolis two
                // labels earlier.
                case "America/Indiana/Petersburg":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Indiana/Tell_City":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Indiana/Vevay":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                case "America/Indiana/Vincennes":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Indiana/Winamac":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                // America/Indianapolis without the Indiana/ folder resolves exactly like
                // America/Indiana/Indianapolis, to "US Eastern Standard Time".
                case "America/Indianapolis":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                case "America/Inuvik":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "America/Iqaluit":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Jamaica":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Jujuy":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Juneau":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                // The two America/Kentucky/ keys and America/Louisville all go to "Eastern
                // Standard Time", so the folder and flat spellings of Louisville agree.
                case "America/Kentucky/Louisville":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Kentucky/Monticello":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Knox_IN":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Kralendijk":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/La_Paz":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Lima":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Los_Angeles":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "America/Louisville":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Lower_Princes":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Maceio":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "America/Managua":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                case "America/Manaus":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Marigot":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Martinique":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Matamoros goes to the US "Central Standard Time", while
                // America/Monterrey, further down, goes to "Central Standard Time (Mexico)". These
                // two Mexican keys therefore resolve to different Windows zones.
                case "America/Matamoros":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Mazatlan":
                    windowsTimeZone = "Mountain Standard Time (Mexico)";
                    break;

                case "America/Mendoza":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Menominee":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Merida":
                    windowsTimeZone = "Central Standard Time (Mexico)";
                    break;

                // America/Metlakatla is grouped with Anchorage on "Alaskan Standard Time".
                case "America/Metlakatla":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                case "America/Mexico_City":
                    windowsTimeZone = "Central Standard Time (Mexico)";
                    break;

                // America/Miquelon is the only key with "Saint Pierre Standard Time".
                case "America/Miquelon":
                    windowsTimeZone = "Saint Pierre Standard Time";
                    break;

                case "America/Moncton":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                case "America/Monterrey":
                    windowsTimeZone = "Central Standard Time (Mexico)";
                    break;

                // America/Montevideo is the only key with "Montevideo Standard Time".
                case "America/Montevideo":
                    windowsTimeZone = "Montevideo Standard Time";
                    break;

                case "America/Montserrat":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Nassau":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                // America/New_York is the model entry of the "Eastern Standard Time" group.
                // Tracing it: the label matches, "Eastern Standard Time" is assigned, and the
                // method returns that string. Nassau, Nipigon, Pangnirtung, Thunder_Bay, Toronto,
                // Iqaluit, Canada/Eastern, EST5EDT, US/Eastern and US/Michigan give the same
                // answer.
                case "America/New_York":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Nipigon":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Nome":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                // America/Noronha goes to "UTC-02", a fixed-offset Windows id shared with
                // Brazil/DeNoronha, Atlantic/South_Georgia and Etc/GMT+2. Here the Windows id and
                // the Etc key carry opposite signs, because IANA Etc/GMT+N names zones N hours
                // behind UTC.
                case "America/Noronha":
                    windowsTimeZone = "UTC-02";
                    break;

                // The three America/North_Dakota/ keys all resolve to the US "Central Standard
                // Time", with no variation between them.
                case "America/North_Dakota/Beulah":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/North_Dakota/Center":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/North_Dakota/New_Salem":
                    windowsTimeZone = "Central Standard Time";
                    break;

                // America/Ojinaga goes to the US "Mountain Standard Time", not the Mexican
                // mountain id that Chihuahua receives above.
                case "America/Ojinaga":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "America/Panama":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Pangnirtung":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Paramaribo":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "America/Phoenix":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                case "America/Port_of_Spain":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Port-au-Prince is the only key with "Haiti Standard Time". The hyphens
                // in the key must match exactly; an underscore spelling would fall to default.
                case "America/Port-au-Prince":
                    windowsTimeZone = "Haiti Standard Time";
                    break;

                case "America/Porto_Acre":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Porto_Velho":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Puerto_Rico":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Punta_Arenas goes to "Magallanes Standard Time", while America/Santiago
                // and Chile/Continental share "Pacific SA Standard Time". The two Chilean mainland
                // keys therefore resolve to different Windows zones.
                case "America/Punta_Arenas":
                    windowsTimeZone = "Magallanes Standard Time";
                    break;

                case "America/Rainy_River":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Rankin_Inlet":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Recife":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                // America/Regina, Swift_Current, Canada/Saskatchewan and Canada/East-Saskatchewan
                // all resolve to "Canada Central Standard Time". That id is distinct from the US
                // central id that Winnipeg receives.
                case "America/Regina":
                    windowsTimeZone = "Canada Central Standard Time";
                    break;

                case "America/Resolute":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Rio_Branco":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "America/Rosario":
                    windowsTimeZone = "Argentina Standard Time";
                    break;

                case "America/Santa_Isabel":
                    windowsTimeZone = "Pacific Standard Time (Mexico)";
                    break;

                case "America/Santarem":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "America/Santiago":
                    windowsTimeZone = "Pacific SA Standard Time";
                    break;

                case "America/Santo_Domingo":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/Sao_Paulo and Brazil/East both resolve to "E. South America Standard
                // Time". No other key uses that id.
                case "America/Sao_Paulo":
                    windowsTimeZone = "E. South America Standard Time";
                    break;

                // America/Scoresbysund goes to "Azores Standard Time", the same id as
                // Atlantic/Azores, not to the Greenland id that Godthab receives.
                case "America/Scoresbysund":
                    windowsTimeZone = "Azores Standard Time";
                    break;

                case "America/Shiprock":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "America/Sitka":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                case "America/St_Barthelemy":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // America/St_Johns and Canada/Newfoundland are the only keys resolved to
                // "Newfoundland Standard Time".
                case "America/St_Johns":
                    windowsTimeZone = "Newfoundland Standard Time";
                    break;

                case "America/St_Kitts":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/St_Lucia":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/St_Thomas":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/St_Vincent":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Swift_Current":
                    windowsTimeZone = "Canada Central Standard Time";
                    break;

                case "America/Tegucigalpa":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                // America/Thule, although in the Greenland region, is sent to "Atlantic Standard
                // Time" with Halifax, not to "Greenland Standard Time".
                case "America/Thule":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                case "America/Thunder_Bay":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Tijuana":
                    windowsTimeZone = "Pacific Standard Time (Mexico)";
                    break;

                case "America/Toronto":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "America/Tortola":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Vancouver":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "America/Virgin":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "America/Whitehorse":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "America/Winnipeg":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "America/Yakutat":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                // America/Yellowknife is the last America/ key and joins the US "Mountain Standard
                // Time" group with Denver, Edmonton, Boise, Inuvik, Cambridge_Bay, Shiprock,
                // Navajo, MST7MDT, Canada/Mountain and US/Mountain.
                case "America/Yellowknife":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                // The Antarctica/ keys borrow Windows ids from other regions. Casey goes to
                // Singapore, Davis to SE Asia, DumontDUrville to West Pacific, Macquarie to
                // Central Pacific, Mawson to West Asia, McMurdo and South_Pole to New Zealand,
                // Palmer and Rothera to SA Eastern, Syowa to E. Africa, Troll to UTC and Vostok to
                // Central Asia. Tracing "Antarctica/Davis" returns "SE Asia Standard Time".
                case "Antarctica/Casey":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Antarctica/Davis":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Antarctica/DumontDUrville":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Antarctica/Macquarie":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Antarctica/Mawson":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                // Antarctica/McMurdo and Antarctica/South_Pole both resolve to "New Zealand
                // Standard Time", as do NZ and Pacific/Auckland.
                case "Antarctica/McMurdo":
                    windowsTimeZone = "New Zealand Standard Time";
                    break;

                case "Antarctica/Palmer":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "Antarctica/Rothera":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "Antarctica/South_Pole":
                    windowsTimeZone = "New Zealand Standard Time";
                    break;

                case "Antarctica/Syowa":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Antarctica/Troll":
                    windowsTimeZone = "UTC";
                    break;

                case "Antarctica/Vostok":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                // Arctic/Longyearbyen is the only Arctic/ key. It resolves to "W. Europe Standard
                // Time" together with Atlantic/Jan_Mayen and Europe/Oslo.
                case "Arctic/Longyearbyen":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // Three similar Windows ids appear in this region and must be kept apart. "Arab
                // Standard Time" is used by Aden, Bahrain, Kuwait, Qatar and Riyadh. "Arabic
                // Standard Time" is used only by Baghdad. "Arabian Standard Time" is used by
                // Dubai, Muscat and Etc/GMT-4. A one-word slip in any of these literals moves a
                // key into a different Windows zone.
                case "Asia/Aden":
                    windowsTimeZone = "Arab Standard Time";
                    break;

                case "Asia/Almaty":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                case "Asia/Amman":
                    windowsTimeZone = "Jordan Standard Time";
                    break;

                // Asia/Anadyr and Asia/Kamchatka both go to "Russia Time Zone 11". Srednekolymsk
                // uses "Russia Time Zone 10", and Europe/Samara uses "Russia Time Zone 3".
                case "Asia/Anadyr":
                    windowsTimeZone = "Russia Time Zone 11";
                    break;

                // Asia/Aqtau opens the "West Asia Standard Time" group. Aqtobe, Ashgabat,
                // Ashkhabad, Atyrau, Dushanbe, Oral, Samarkand, Tashkent, Antarctica/Mawson,
                // Indian/Kerguelen, Indian/Maldives and Etc/GMT-5 also land there.
                case "Asia/Aqtau":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Asia/Aqtobe":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                // Asia/Ashgabat and the next label, Asia/Ashkhabad, are two spellings with the
                // same West Asia target. Each must have its own label, because the switch does not
                // compare similar strings.
                case "Asia/Ashgabat":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Asia/Ashkhabad":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Asia/Atyrau":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                // Asia/Baghdad is the only key with "Arabic Standard Time". The neighbouring
                // Bahrain key uses "Arab Standard Time".
                case "Asia/Baghdad":
                    windowsTimeZone = "Arabic Standard Time";
                    break;

                case "Asia/Bahrain":
                    windowsTimeZone = "Arab Standard Time";
                    break;

                // Asia/Baku is the only key with "Azerbaijan Standard Time".
                case "Asia/Baku":
                    windowsTimeZone = "Azerbaijan Standard Time";
                    break;

                case "Asia/Bangkok":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                // Asia/Barnaul is the only key with "Altai Standard Time".
                case "Asia/Barnaul":
                    windowsTimeZone = "Altai Standard Time";
                    break;

                // Asia/Beirut goes to "Middle East Standard Time", the only key with that id.
                case "Asia/Beirut":
                    windowsTimeZone = "Middle East Standard Time";
                    break;

                case "Asia/Bishkek":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                case "Asia/Brunei":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                // Asia/Calcutta and Asia/Kolkata are the only keys resolved to "India Standard
                // Time". Both spellings are listed, so either returns the same string.
                case "Asia/Calcutta":
                    windowsTimeZone = "India Standard Time";
                    break;

                // Asia/Chita is the only key with "Transbaikal Standard Time".
                case "Asia/Chita":
                    windowsTimeZone = "Transbaikal Standard Time";
                    break;

                // Asia/Choibalsan shares "Ulaanbaatar Standard Time" with Asia/Ulaanbaatar and
                // Asia/Ulan_Bator. Asia/Hovd is kept on a separate "W. Mongolia Standard Time".
                case "Asia/Choibalsan":
                    windowsTimeZone = "Ulaanbaatar Standard Time";
                    break;

                // "China Standard Time" collects Chongqing, Chungking, Harbin, Hong_Kong, Macao,
                // Macau, Shanghai, Hongkong and PRC. Hong Kong and Macau keys therefore resolve to
                // the same Windows zone as Shanghai.
                case "Asia/Chongqing":
                    windowsTimeZone = "China Standard Time";
                    break;

                case "Asia/Chungking":
                    windowsTimeZone = "China Standard Time";
                    break;

                // Asia/Colombo is the only key with "Sri Lanka Standard Time".
                case "Asia/Colombo":
                    windowsTimeZone = "Sri Lanka Standard Time";
                    break;

                // Asia/Dacca and Asia/Dhaka go to "Bangladesh Standard Time", and so do
                // Asia/Thimbu and Asia/Thimphu further on. Tracing "Asia/Thimphu" therefore
                // returns a Windows id named for another country.
                case "Asia/Dacca":
                    windowsTimeZone = "Bangladesh Standard Time";
                    break;

                // Asia/Damascus is the only key with "Syria Standard Time".
                case "Asia/Damascus":
                    windowsTimeZone = "Syria Standard Time";
                    break;

                case "Asia/Dhaka":
                    windowsTimeZone = "Bangladesh Standard Time";
                    break;

                // Asia/Dili, Asia/Jayapura and Pacific/Palau share "Tokyo Standard Time" with
                // Asia/Tokyo, Japan and Etc/GMT-9.
                case "Asia/Dili":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                case "Asia/Dubai":
                    windowsTimeZone = "Arabian Standard Time";
                    break;

                case "Asia/Dushanbe":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                // Asia/Famagusta and Asia/Nicosia go to "GTB Standard Time", as do Europe/Nicosia,
                // Europe/Athens and Europe/Bucharest. The Asia/ and Europe/ spellings of Nicosia
                // therefore agree.
                case "Asia/Famagusta":
                    windowsTimeZone = "GTB Standard Time";
                    break;

                // Asia/Gaza and Asia/Hebron are the only keys with "West Bank Standard Time".
                case "Asia/Gaza":
                    windowsTimeZone = "West Bank Standard Time";
                    break;

                case "Asia/Harbin":
                    windowsTimeZone = "China Standard Time";
                    break;

                case "Asia/Hebron":
                    windowsTimeZone = "West Bank Standard Time";
                    break;

                case "Asia/Ho_Chi_Minh":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Asia/Hong_Kong":
                    windowsTimeZone = "China Standard Time";
                    break;

                // Asia/Hovd is the only key with "W. Mongolia Standard Time".
                case "Asia/Hovd":
                    windowsTimeZone = "W. Mongolia Standard Time";
                    break;

                // Asia/Irkutsk uses "North Asia East Standard Time", while Krasnoyarsk and
                // Novokuznetsk use "North Asia Standard Time" without "East". The two literals
                // differ by one word and name different Windows zones.
                case "Asia/Irkutsk":
                    windowsTimeZone = "North Asia East Standard Time";
                    break;

                // Asia/Istanbul, Europe/Istanbul and Turkey all resolve to "Turkey Standard Time".
                case "Asia/Istanbul":
                    windowsTimeZone = "Turkey Standard Time";
                    break;

                case "Asia/Jakarta":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Asia/Jayapura":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                // Asia/Jerusalem, Asia/Tel_Aviv and Israel share "Israel Standard Time".
                case "Asia/Jerusalem":
                    windowsTimeZone = "Israel Standard Time";
                    break;

                // Asia/Kabul is the only key with "Afghanistan Standard Time".
                case "Asia/Kabul":
                    windowsTimeZone = "Afghanistan Standard Time";
                    break;

                case "Asia/Kamchatka":
                    windowsTimeZone = "Russia Time Zone 11";
                    break;

                // Asia/Karachi is the only key with "Pakistan Standard Time".
                case "Asia/Karachi":
                    windowsTimeZone = "Pakistan Standard Time";
                    break;

                // Asia/Kashgar and Asia/Urumqi go to "Central Asia Standard Time" with Almaty and
                // Bishkek, not to "China Standard Time" like Shanghai.
                case "Asia/Kashgar":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                // Asia/Kathmandu and Asia/Katmandu are two spellings, each with its own label, and
                // both resolve to "Nepal Standard Time".
                case "Asia/Kathmandu":
                    windowsTimeZone = "Nepal Standard Time";
                    break;

                case "Asia/Katmandu":
                    windowsTimeZone = "Nepal Standard Time";
                    break;

                // Asia/Khandyga resolves to "Yakutsk Standard Time" like Asia/Yakutsk, while
                // Asia/Ust-Nera resolves to the Vladivostok id.
                case "Asia/Khandyga":
                    windowsTimeZone = "Yakutsk Standard Time";
                    break;

                case "Asia/Kolkata":
                    windowsTimeZone = "India Standard Time";
                    break;

                // Asia/Krasnoyarsk and Asia/Novokuznetsk share "North Asia Standard Time".
                // Asia/Novosibirsk has "N. Central Asia Standard Time", Asia/Omsk has "Omsk
                // Standard Time" and Asia/Tomsk has "Tomsk Standard Time", so the Siberian keys
                // spread over several ids.
                case "Asia/Krasnoyarsk":
                    windowsTimeZone = "North Asia Standard Time";
                    break;

                case "Asia/Kuala_Lumpur":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Asia/Kuching":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Asia/Kuwait":
                    windowsTimeZone = "Arab Standard Time";
                    break;

                // Asia/Macao and Asia/Macau are alternative spellings; both labels are needed
                // because matching is exact.
                case "Asia/Macao":
                    windowsTimeZone = "China Standard Time";
                    break;

                case "Asia/Macau":
                    windowsTimeZone = "China Standard Time";
                    break;

                // Asia/Magadan is the only key with "Magadan Standard Time".
                case "Asia/Magadan":
                    windowsTimeZone = "Magadan Standard Time";
                    break;

                // Asia/Makassar, Asia/Manila and Asia/Ujung_Pandang share "Singapore Standard
                // Time" with Brunei, Kuala_Lumpur, Kuching, Singapore, Antarctica/Casey and
                // Etc/GMT-8.
                case "Asia/Makassar":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Asia/Manila":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Asia/Muscat":
                    windowsTimeZone = "Arabian Standard Time";
                    break;

                case "Asia/Nicosia":
                    windowsTimeZone = "GTB Standard Time";
                    break;

                case "Asia/Novokuznetsk":
                    windowsTimeZone = "North Asia Standard Time";
                    break;

                // Asia/Novosibirsk is the only key with "N. Central Asia Standard Time"; the
                // abbreviation "N." must stay as written.
                case "Asia/Novosibirsk":
                    windowsTimeZone = "N. Central Asia Standard Time";
                    break;

                case "Asia/Omsk":
                    windowsTimeZone = "Omsk Standard Time";
                    break;

                case "Asia/Oral":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Asia/Phnom_Penh":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Asia/Pontianak":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                // Asia/Pyongyang is the only key with "North Korea Standard Time". Asia/Seoul and
                // ROK use "Korea Standard Time".
                case "Asia/Pyongyang":
                    windowsTimeZone = "North Korea Standard Time";
                    break;

                case "Asia/Qatar":
                    windowsTimeZone = "Arab Standard Time";
                    break;

                // Asia/Qostanay joins the Central Asia group, while Asia/Qyzylorda, next, has its
                // own "Qyzylorda Standard Time".
                case "Asia/Qostanay":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                case "Asia/Qyzylorda":
                    windowsTimeZone = "Qyzylorda Standard Time";
                    break;

                // Asia/Rangoon and Asia/Yangon share "Myanmar Standard Time" with Indian/Cocos.
                case "Asia/Rangoon":
                    windowsTimeZone = "Myanmar Standard Time";
                    break;

                case "Asia/Riyadh":
                    windowsTimeZone = "Arab Standard Time";
                    break;

                case "Asia/Saigon":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                // Asia/Sakhalin is the only key with "Sakhalin Standard Time".
                case "Asia/Sakhalin":
                    windowsTimeZone = "Sakhalin Standard Time";
                    break;

                case "Asia/Samarkand":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Asia/Seoul":
                    windowsTimeZone = "Korea Standard Time";
                    break;

                case "Asia/Shanghai":
                    windowsTimeZone = "China Standard Time";
                    break;

                case "Asia/Singapore":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                // Asia/Srednekolymsk is the only key with "Russia Time Zone 10".
                case "Asia/Srednekolymsk":
                    windowsTimeZone = "Russia Time Zone 10";
                    break;

                // Asia/Taipei and ROC are the only keys with "Taipei Standard Time".
                case "Asia/Taipei":
                    windowsTimeZone = "Taipei Standard Time";
                    break;

                case "Asia/Tashkent":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                // Asia/Tbilisi is the only key with "Georgian Standard Time".
                case "Asia/Tbilisi":
                    windowsTimeZone = "Georgian Standard Time";
                    break;

                // Asia/Tehran and Iran share "Iran Standard Time".
                case "Asia/Tehran":
                    windowsTimeZone = "Iran Standard Time";
                    break;

                case "Asia/Tel_Aviv":
                    windowsTimeZone = "Israel Standard Time";
                    break;

                case "Asia/Thimbu":
                    windowsTimeZone = "Bangladesh Standard Time";
                    break;

                case "Asia/Thimphu":
                    windowsTimeZone = "Bangladesh Standard Time";
                    break;

                case "Asia/Tokyo":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                case "Asia/Tomsk":
                    windowsTimeZone = "Tomsk Standard Time";
                    break;

                case "Asia/Ujung_Pandang":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Asia/Ulaanbaatar":
                    windowsTimeZone = "Ulaanbaatar Standard Time";
                    break;

                case "Asia/Ulan_Bator":
                    windowsTimeZone = "Ulaanbaatar Standard Time";
                    break;

                case "Asia/Urumqi":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                // Asia/Ust-Nera resolves to "Vladivostok Standard Time" with Asia/Vladivostok. The
                // hyphen in the key is part of the match.
                case "Asia/Ust-Nera":
                    windowsTimeZone = "Vladivostok Standard Time";
                    break;

                case "Asia/Vientiane":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Asia/Vladivostok":
                    windowsTimeZone = "Vladivostok Standard Time";
                    break;

                case "Asia/Yakutsk":
                    windowsTimeZone = "Yakutsk Standard Time";
                    break;

                case "Asia/Yangon":
                    windowsTimeZone = "Myanmar Standard Time";
                    break;

                // Asia/Yekaterinburg is the only key with "Ekaterinburg Standard Time". The
                // Windows literal starts with "Ek", not "Yek", so it differs from the key.
                case "Asia/Yekaterinburg":
                    windowsTimeZone = "Ekaterinburg Standard Time";
                    break;

                // Asia/Yerevan is the only key with "Caucasus Standard Time" and the last Asia/
                // label.
                case "Asia/Yerevan":
                    windowsTimeZone = "Caucasus Standard Time";
                    break;

                // Atlantic/Azores shares "Azores Standard Time" with America/Scoresbysund.
                case "Atlantic/Azores":
                    windowsTimeZone = "Azores Standard Time";
                    break;

                case "Atlantic/Bermuda":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                // Atlantic/Canary, Faeroe, Faroe and Madeira go to "GMT Standard Time", the id
                // used for London and Lisbon. Atlantic/Reykjavik and Atlantic/St_Helena go to
                // "Greenwich Standard Time" instead, so Atlantic/ keys split between these two
                // similarly named ids.
                case "Atlantic/Canary":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // Atlantic/Cape_Verde and Etc/GMT+1 share "Cape Verde Standard Time".
                case "Atlantic/Cape_Verde":
                    windowsTimeZone = "Cape Verde Standard Time";
                    break;

                case "Atlantic/Faeroe":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Atlantic/Faroe":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // Atlantic/Jan_Mayen goes to "W. Europe Standard Time", as Arctic/Longyearbyen
                // does, rather than to a GMT id.
                case "Atlantic/Jan_Mayen":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Atlantic/Madeira":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Atlantic/Reykjavik":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Atlantic/South_Georgia joins the fixed "UTC-02" id with the Noronha keys.
                case "Atlantic/South_Georgia":
                    windowsTimeZone = "UTC-02";
                    break;

                case "Atlantic/St_Helena":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // Atlantic/Stanley goes to "SA Eastern Standard Time", not to the SA Western id
                // that many Caribbean keys use.
                case "Atlantic/Stanley":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                // The 23 Australia/ keys map onto eight Windows ids. Six keys (ACT, Canberra,
                // Melbourne, NSW, Sydney, Victoria) use "AUS Eastern Standard Time". Four
                // (Adelaide, Broken_Hill, South, Yancowinna) use "Cen. Australia Standard Time".
                // Three each use "E. Australia Standard Time" and "Tasmania Standard Time". Two
                // each use "AUS Central", "W. Australia" and "Lord Howe". Eucla alone uses "Aus
                // Central W.".
                case "Australia/ACT":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                case "Australia/Adelaide":
                    windowsTimeZone = "Cen. Australia Standard Time";
                    break;

                // Australia/Brisbane, Lindeman and Queensland share "E. Australia Standard Time",
                // which is separate from the "AUS Eastern" id given to Sydney.
                case "Australia/Brisbane":
                    windowsTimeZone = "E. Australia Standard Time";
                    break;

                // Australia/Broken_Hill goes to the central "Cen. Australia Standard Time" like
                // Adelaide, not to the eastern id used for the other New South Wales keys.
                case "Australia/Broken_Hill":
                    windowsTimeZone = "Cen. Australia Standard Time";
                    break;

                case "Australia/Canberra":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                case "Australia/Currie":
                    windowsTimeZone = "Tasmania Standard Time";
                    break;

                // Australia/Darwin and Australia/North use "AUS Central Standard Time", which
                // differs from "Cen. Australia Standard Time" used for Adelaide despite the
                // similar wording.
                case "Australia/Darwin":
                    windowsTimeZone = "AUS Central Standard Time";
                    break;

                // Australia/Eucla uses "Aus Central W. Standard Time", written with "Aus" in mixed
                // case, unlike the upper-case "AUS" in other literals. The literal has to be
                // copied exactly when it is edited.
                case "Australia/Eucla":
                    windowsTimeZone = "Aus Central W. Standard Time";
                    break;

                case "Australia/Hobart":
                    windowsTimeZone = "Tasmania Standard Time";
                    break;

                // Australia/LHI and Australia/Lord_Howe both resolve to "Lord Howe Standard Time".
                case "Australia/LHI":
                    windowsTimeZone = "Lord Howe Standard Time";
                    break;

                case "Australia/Lindeman":
                    windowsTimeZone = "E. Australia Standard Time";
                    break;

                case "Australia/Lord_Howe":
                    windowsTimeZone = "Lord Howe Standard Time";
                    break;

                case "Australia/Melbourne":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                case "Australia/North":
                    windowsTimeZone = "AUS Central Standard Time";
                    break;

                case "Australia/NSW":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                // Australia/Perth and Australia/West share "W. Australia Standard Time".
                case "Australia/Perth":
                    windowsTimeZone = "W. Australia Standard Time";
                    break;

                case "Australia/Queensland":
                    windowsTimeZone = "E. Australia Standard Time";
                    break;

                case "Australia/South":
                    windowsTimeZone = "Cen. Australia Standard Time";
                    break;

                case "Australia/Sydney":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                case "Australia/Tasmania":
                    windowsTimeZone = "Tasmania Standard Time";
                    break;

                case "Australia/Victoria":
                    windowsTimeZone = "AUS Eastern Standard Time";
                    break;

                case "Australia/West":
                    windowsTimeZone = "W. Australia Standard Time";
                    break;

                case "Australia/Yancowinna":
                    windowsTimeZone = "Cen. Australia Standard Time";
                    break;

                // The Brazil/ keys mirror city keys: Acre behaves like Rio_Branco, DeNoronha like
                // Noronha, East like Sao_Paulo, and West like Manaus.
                case "Brazil/Acre":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "Brazil/DeNoronha":
                    windowsTimeZone = "UTC-02";
                    break;

                case "Brazil/East":
                    windowsTimeZone = "E. South America Standard Time";
                    break;

                case "Brazil/West":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                // The Canada/ keys mirror city keys: Atlantic like Halifax, Central like Winnipeg,
                // Eastern like Toronto, Mountain like Edmonton, Newfoundland like St_Johns,
                // Pacific like Vancouver, Yukon like Whitehorse, and the two Saskatchewan keys
                // like Regina.
                case "Canada/Atlantic":
                    windowsTimeZone = "Atlantic Standard Time";
                    break;

                case "Canada/Central":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "Canada/Eastern":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "Canada/East-Saskatchewan":
                    windowsTimeZone = "Canada Central Standard Time";
                    break;

                case "Canada/Mountain":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "Canada/Newfoundland":
                    windowsTimeZone = "Newfoundland Standard Time";
                    break;

                case "Canada/Pacific":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "Canada/Saskatchewan":
                    windowsTimeZone = "Canada Central Standard Time";
                    break;

                case "Canada/Yukon":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                // Chile/Continental follows America/Santiago, and Chile/EasterIsland follows
                // Pacific/Easter onto "Easter Island Standard Time".
                case "Chile/Continental":
                    windowsTimeZone = "Pacific SA Standard Time";
                    break;

                case "Chile/EasterIsland":
                    windowsTimeZone = "Easter Island Standard Time";
                    break;

                // CST6CDT, EST5EDT, MST7MDT and PST8PDT each resolve to the daylight-saving US id
                // of their region: Central, Eastern, Mountain and Pacific Standard Time.
                case "CST6CDT":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "Cuba":
                    windowsTimeZone = "Cuba Standard Time";
                    break;

                case "Egypt":
                    windowsTimeZone = "Egypt Standard Time";
                    break;

                case "Eire":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // EST resolves to "SA Pacific Standard Time", not to "Eastern Standard Time", and
                // MST and HST below likewise resolve to non-daylight ids ("US Mountain" and
                // "Hawaiian"). In this table each of these three keys is treated as a zone with no
                // daylight rules, unlike EST5EDT.
                case "EST":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "EST5EDT":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                // Etc/GMT, Etc/GMT+0, Etc/GMT0, Etc/GMT-0, Etc/Greenwich, Etc/UCT, Etc/Universal,
                // Etc/UTC and Etc/Zulu all return "UTC". The bare keys GMT, GMT+0, GMT0, GMT-0,
                // Greenwich, UCT, Universal, UTC and Zulu do the same, so every spelling of zero
                // offset given a label here gives the same result.
                case "Etc/GMT":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/GMT+0":
                    windowsTimeZone = "UTC";
                    break;

                // In the IANA Etc area the sign is inverted: Etc/GMT+N is N hours behind UTC, and
                // Etc/GMT-N is N hours ahead. The table follows that convention. For example,
                // Etc/GMT+8 maps to "UTC-08" and Etc/GMT-12 maps to "UTC+12".
                case "Etc/GMT+1":
                    windowsTimeZone = "Cape Verde Standard Time";
                    break;

                // Labels here sort as strings, so Etc/GMT+10, +11 and +12 come before Etc/GMT+2.
                // Order does not affect matching, but a maintainer scanning for "+2" will find it
                // after the two-digit offsets.
                case "Etc/GMT+10":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                // Etc/GMT+11 shares "UTC-11" with Pacific/Midway, Niue, Pago_Pago, Pacific/Samoa
                // and US/Samoa.
                case "Etc/GMT+11":
                    windowsTimeZone = "UTC-11";
                    break;

                // Etc/GMT+12 is the only key with "Dateline Standard Time", the farthest-behind
                // offset in the table.
                case "Etc/GMT+12":
                    windowsTimeZone = "Dateline Standard Time";
                    break;

                case "Etc/GMT+2":
                    windowsTimeZone = "UTC-02";
                    break;

                case "Etc/GMT+3":
                    windowsTimeZone = "SA Eastern Standard Time";
                    break;

                case "Etc/GMT+4":
                    windowsTimeZone = "SA Western Standard Time";
                    break;

                case "Etc/GMT+5":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "Etc/GMT+6":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                case "Etc/GMT+7":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                // Etc/GMT+8 and Pacific/Pitcairn share "UTC-08", while Etc/GMT+9 and
                // Pacific/Gambier share "UTC-09". These are the fixed-offset ids used for the
                // Pacific keys in this range.
                case "Etc/GMT+8":
                    windowsTimeZone = "UTC-08";
                    break;

                case "Etc/GMT+9":
                    windowsTimeZone = "UTC-09";
                    break;

                case "Etc/GMT0":
                    windowsTimeZone = "UTC";
                    break;

                // Etc/GMT-0 is the last zero-offset Etc spelling; from Etc/GMT-1 onward the keys
                // are ahead of UTC.
                case "Etc/GMT-0":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/GMT-1":
                    windowsTimeZone = "W. Central Africa Standard Time";
                    break;

                case "Etc/GMT-10":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Etc/GMT-11":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                // Etc/GMT-12 shares "UTC+12" with Kwajalein, Funafuti, Majuro, Nauru, Tarawa, Wake
                // and Wallis. Etc/GMT-13 shares "UTC+13" with Enderbury and Fakaofo.
                case "Etc/GMT-12":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Etc/GMT-13":
                    windowsTimeZone = "UTC+13";
                    break;

                // Etc/GMT-14 and Pacific/Kiritimati are the only keys with "Line Islands Standard
                // Time", the farthest-ahead offset in the table.
                case "Etc/GMT-14":
                    windowsTimeZone = "Line Islands Standard Time";
                    break;

                case "Etc/GMT-2":
                    windowsTimeZone = "South Africa Standard Time";
                    break;

                case "Etc/GMT-3":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Etc/GMT-4":
                    windowsTimeZone = "Arabian Standard Time";
                    break;

                case "Etc/GMT-5":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Etc/GMT-6":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                case "Etc/GMT-7":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Etc/GMT-8":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Etc/GMT-9":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                case "Etc/Greenwich":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/UCT":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/Universal":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/UTC":
                    windowsTimeZone = "UTC";
                    break;

                case "Etc/Zulu":
                    windowsTimeZone = "UTC";
                    break;

                // The Europe/ block mostly uses four Windows ids with easily confused names. "W.
                // Europe Standard Time" covers Amsterdam, Berlin, Rome, Vienna and Zurich, among
                // others. "Romance Standard Time" covers Paris, Madrid, Brussels and Copenhagen.
                // "Central Europe Standard Time" covers Belgrade, Bratislava, Budapest, Ljubljana,
                // Podgorica, Prague and Tirane. "Central European Standard Time" covers Sarajevo,
                // Skopje, Warsaw, Zagreb and Poland.
                case "Europe/Amsterdam":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Andorra":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // Europe/Astrakhan and Europe/Ulyanovsk share "Astrakhan Standard Time".
                case "Europe/Astrakhan":
                    windowsTimeZone = "Astrakhan Standard Time";
                    break;

                // Europe/Athens and Europe/Bucharest go to "GTB Standard Time", together with both
                // spellings of Nicosia and Asia/Famagusta.
                case "Europe/Athens":
                    windowsTimeZone = "GTB Standard Time";
                    break;

                case "Europe/Belfast":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // Europe/Belgrade uses "Central Europe Standard Time", without the "an".
                // Europe/Sarajevo and Europe/Zagreb further on use "Central European Standard
                // Time", a separate Windows zone.
                case "Europe/Belgrade":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Berlin":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Bratislava":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Brussels":
                    windowsTimeZone = "Romance Standard Time";
                    break;

                case "Europe/Bucharest":
                    windowsTimeZone = "GTB Standard Time";
                    break;

                case "Europe/Budapest":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Busingen":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // Europe/Chisinau and Europe/Tiraspol are the only keys with "E. Europe Standard
                // Time".
                case "Europe/Chisinau":
                    windowsTimeZone = "E. Europe Standard Time";
                    break;

                case "Europe/Copenhagen":
                    windowsTimeZone = "Romance Standard Time";
                    break;

                case "Europe/Dublin":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Europe/Gibraltar":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Guernsey":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // Europe/Helsinki heads the nine "FLE Standard Time" keys: Helsinki, Kiev,
                // Mariehamn, Riga, Sofia, Tallinn, Uzhgorod, Vilnius and Zaporozhye.
                case "Europe/Helsinki":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Isle_of_Man":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Europe/Istanbul":
                    windowsTimeZone = "Turkey Standard Time";
                    break;

                case "Europe/Jersey":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                // Europe/Kaliningrad is the only key with "Kaliningrad Standard Time".
                case "Europe/Kaliningrad":
                    windowsTimeZone = "Kaliningrad Standard Time";
                    break;

                case "Europe/Kiev":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                // Europe/Kirov, Moscow, Simferopol and W-SU all resolve to "Russian Standard
                // Time". Samara, Saratov and Volgograd each get a different id.
                case "Europe/Kirov":
                    windowsTimeZone = "Russian Standard Time";
                    break;

                case "Europe/Lisbon":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Europe/Ljubljana":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                // Europe/London is the typical "GMT Standard Time" key, shared with Belfast,
                // Dublin, Guernsey, Isle_of_Man, Jersey, Lisbon, GB, GB-Eire, Eire and Portugal.
                // Tracing "GB": the label matches and "GMT Standard Time" is returned, the same as
                // for London.
                case "Europe/London":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "Europe/Luxembourg":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Madrid":
                    windowsTimeZone = "Romance Standard Time";
                    break;

                case "Europe/Malta":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Mariehamn":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                // Europe/Minsk is the only key with "Belarus Standard Time".
                case "Europe/Minsk":
                    windowsTimeZone = "Belarus Standard Time";
                    break;

                case "Europe/Monaco":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Moscow":
                    windowsTimeZone = "Russian Standard Time";
                    break;

                case "Europe/Nicosia":
                    windowsTimeZone = "GTB Standard Time";
                    break;

                case "Europe/Oslo":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Paris":
                    windowsTimeZone = "Romance Standard Time";
                    break;

                case "Europe/Podgorica":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Prague":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Riga":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Rome":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // Europe/Samara is the only key with "Russia Time Zone 3".
                case "Europe/Samara":
                    windowsTimeZone = "Russia Time Zone 3";
                    break;

                case "Europe/San_Marino":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // Europe/Sarajevo uses "Central European Standard Time" with the "an" ending.
                // Tirane, also in the Balkans, uses "Central Europe Standard Time".
                case "Europe/Sarajevo":
                    windowsTimeZone = "Central European Standard Time";
                    break;

                // Europe/Saratov and Europe/Volgograd each have their own Windows id, separate
                // from the Russian Standard Time used for Moscow.
                case "Europe/Saratov":
                    windowsTimeZone = "Saratov Standard Time";
                    break;

                case "Europe/Simferopol":
                    windowsTimeZone = "Russian Standard Time";
                    break;

                case "Europe/Skopje":
                    windowsTimeZone = "Central European Standard Time";
                    break;

                case "Europe/Sofia":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Stockholm":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Tallinn":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Tirane":
                    windowsTimeZone = "Central Europe Standard Time";
                    break;

                case "Europe/Tiraspol":
                    windowsTimeZone = "E. Europe Standard Time";
                    break;

                case "Europe/Ulyanovsk":
                    windowsTimeZone = "Astrakhan Standard Time";
                    break;

                case "Europe/Uzhgorod":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Vaduz":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Vatican":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Vienna":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                case "Europe/Vilnius":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                // Europe/Volgograd is the only key with "Volgograd Standard Time".
                case "Europe/Volgograd":
                    windowsTimeZone = "Volgograd Standard Time";
                    break;

                case "Europe/Warsaw":
                    windowsTimeZone = "Central European Standard Time";
                    break;

                case "Europe/Zagreb":
                    windowsTimeZone = "Central European Standard Time";
                    break;

                case "Europe/Zaporozhye":
                    windowsTimeZone = "FLE Standard Time";
                    break;

                case "Europe/Zurich":
                    windowsTimeZone = "W. Europe Standard Time";
                    break;

                // GB and GB-Eire are region-style keys without a slash. They match only in this
                // exact form, so "gb" or "GB_Eire" fall to default.
                case "GB":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "GB-Eire":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "GMT":
                    windowsTimeZone = "UTC";
                    break;

                case "GMT+0":
                    windowsTimeZone = "UTC";
                    break;

                case "GMT0":
                    windowsTimeZone = "UTC";
                    break;

                case "GMT-0":
                    windowsTimeZone = "UTC";
                    break;

                case "Greenwich":
                    windowsTimeZone = "UTC";
                    break;

                case "Hongkong":
                    windowsTimeZone = "China Standard Time";
                    break;

                // HST, Pacific/Honolulu, Pacific/Johnston, Pacific/Rarotonga, Pacific/Tahiti,
                // US/Hawaii and Etc/GMT+10 all resolve to "Hawaiian Standard Time".
                case "HST":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "Iceland":
                    windowsTimeZone = "Greenwich Standard Time";
                    break;

                // The Indian/ keys borrow ids from neighbouring regions. Antananarivo, Comoro and
                // Mayotte go to E. Africa. Chagos goes to Central Asia, Christmas to SE Asia and
                // Cocos to Myanmar. Kerguelen and Maldives go to West Asia. Mahe, Mauritius and
                // Reunion go to "Mauritius Standard Time".
                case "Indian/Antananarivo":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Indian/Chagos":
                    windowsTimeZone = "Central Asia Standard Time";
                    break;

                case "Indian/Christmas":
                    windowsTimeZone = "SE Asia Standard Time";
                    break;

                case "Indian/Cocos":
                    windowsTimeZone = "Myanmar Standard Time";
                    break;

                case "Indian/Comoro":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Indian/Kerguelen":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Indian/Mahe":
                    windowsTimeZone = "Mauritius Standard Time";
                    break;

                case "Indian/Maldives":
                    windowsTimeZone = "West Asia Standard Time";
                    break;

                case "Indian/Mauritius":
                    windowsTimeZone = "Mauritius Standard Time";
                    break;

                case "Indian/Mayotte":
                    windowsTimeZone = "E. Africa Standard Time";
                    break;

                case "Indian/Reunion":
                    windowsTimeZone = "Mauritius Standard Time";
                    break;

                case "Iran":
                    windowsTimeZone = "Iran Standard Time";
                    break;

                case "Israel":
                    windowsTimeZone = "Israel Standard Time";
                    break;

                case "Jamaica":
                    windowsTimeZone = "SA Pacific Standard Time";
                    break;

                case "Japan":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                // Kwajalein and Pacific/Kwajalein both resolve to the fixed "UTC+12" id.
                case "Kwajalein":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Libya":
                    windowsTimeZone = "Libya Standard Time";
                    break;

                // The three Mexico/ keys mirror city keys: BajaNorte like Tijuana, BajaSur like
                // Mazatlan, and General like Mexico_City.
                case "Mexico/BajaNorte":
                    windowsTimeZone = "Pacific Standard Time (Mexico)";
                    break;

                case "Mexico/BajaSur":
                    windowsTimeZone = "Mountain Standard Time (Mexico)";
                    break;

                case "Mexico/General":
                    windowsTimeZone = "Central Standard Time (Mexico)";
                    break;

                case "MST":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                case "MST7MDT":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                // Navajo goes to the US "Mountain Standard Time" like Denver and Shiprock, not to
                // the "US Mountain" id that Phoenix gets.
                case "Navajo":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "NZ":
                    windowsTimeZone = "New Zealand Standard Time";
                    break;

                // NZ-CHAT and Pacific/Chatham are the only keys with "Chatham Islands Standard
                // Time".
                case "NZ-CHAT":
                    windowsTimeZone = "Chatham Islands Standard Time";
                    break;

                // Pacific/Apia resolves to "Samoa Standard Time", but Pacific/Samoa and US/Samoa
                // resolve to "UTC-11". Keys containing the word Samoa therefore do not all reach
                // the Windows id named Samoa.
                case "Pacific/Apia":
                    windowsTimeZone = "Samoa Standard Time";
                    break;

                case "Pacific/Auckland":
                    windowsTimeZone = "New Zealand Standard Time";
                    break;

                // Pacific/Bougainville has its own "Bougainville Standard Time", while
                // Pacific/Port_Moresby goes to "West Pacific Standard Time".
                case "Pacific/Bougainville":
                    windowsTimeZone = "Bougainville Standard Time";
                    break;

                case "Pacific/Chatham":
                    windowsTimeZone = "Chatham Islands Standard Time";
                    break;

                // Pacific/Chuuk, Guam, Port_Moresby, Saipan, Truk and Yap share "West Pacific
                // Standard Time" with Antarctica/DumontDUrville and Etc/GMT-10.
                case "Pacific/Chuuk":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Pacific/Easter":
                    windowsTimeZone = "Easter Island Standard Time";
                    break;

                // Pacific/Efate, Guadalcanal, Kosrae, Noumea, Pohnpei and Ponape share "Central
                // Pacific Standard Time" with Antarctica/Macquarie and Etc/GMT-11.
                case "Pacific/Efate":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Enderbury":
                    windowsTimeZone = "UTC+13";
                    break;

                case "Pacific/Fakaofo":
                    windowsTimeZone = "UTC+13";
                    break;

                // Pacific/Fiji is the only key with "Fiji Standard Time".
                case "Pacific/Fiji":
                    windowsTimeZone = "Fiji Standard Time";
                    break;

                case "Pacific/Funafuti":
                    windowsTimeZone = "UTC+12";
                    break;

                // Pacific/Galapagos goes to "Central America Standard Time" with Belize and
                // Guatemala.
                case "Pacific/Galapagos":
                    windowsTimeZone = "Central America Standard Time";
                    break;

                case "Pacific/Gambier":
                    windowsTimeZone = "UTC-09";
                    break;

                case "Pacific/Guadalcanal":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Guam":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Pacific/Honolulu":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "Pacific/Johnston":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "Pacific/Kiritimati":
                    windowsTimeZone = "Line Islands Standard Time";
                    break;

                case "Pacific/Kosrae":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Kwajalein":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Pacific/Majuro":
                    windowsTimeZone = "UTC+12";
                    break;

                // Pacific/Marquesas is the only key with "Marquesas Standard Time".
                case "Pacific/Marquesas":
                    windowsTimeZone = "Marquesas Standard Time";
                    break;

                case "Pacific/Midway":
                    windowsTimeZone = "UTC-11";
                    break;

                case "Pacific/Nauru":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Pacific/Niue":
                    windowsTimeZone = "UTC-11";
                    break;

                // Pacific/Norfolk is the only key with "Norfolk Standard Time".
                case "Pacific/Norfolk":
                    windowsTimeZone = "Norfolk Standard Time";
                    break;

                case "Pacific/Noumea":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Pago_Pago":
                    windowsTimeZone = "UTC-11";
                    break;

                case "Pacific/Palau":
                    windowsTimeZone = "Tokyo Standard Time";
                    break;

                case "Pacific/Pitcairn":
                    windowsTimeZone = "UTC-08";
                    break;

                case "Pacific/Pohnpei":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Ponape":
                    windowsTimeZone = "Central Pacific Standard Time";
                    break;

                case "Pacific/Port_Moresby":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Pacific/Rarotonga":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "Pacific/Saipan":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Pacific/Samoa":
                    windowsTimeZone = "UTC-11";
                    break;

                case "Pacific/Tahiti":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "Pacific/Tarawa":
                    windowsTimeZone = "UTC+12";
                    break;

                // Pacific/Tongatapu is the only key with "Tonga Standard Time".
                case "Pacific/Tongatapu":
                    windowsTimeZone = "Tonga Standard Time";
                    break;

                case "Pacific/Truk":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                case "Pacific/Wake":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Pacific/Wallis":
                    windowsTimeZone = "UTC+12";
                    break;

                case "Pacific/Yap":
                    windowsTimeZone = "West Pacific Standard Time";
                    break;

                // Poland resolves like Europe/Warsaw to "Central European Standard Time".
                case "Poland":
                    windowsTimeZone = "Central European Standard Time";
                    break;

                case "Portugal":
                    windowsTimeZone = "GMT Standard Time";
                    break;

                case "PRC":
                    windowsTimeZone = "China Standard Time";
                    break;

                case "PST8PDT":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "ROC":
                    windowsTimeZone = "Taipei Standard Time";
                    break;

                case "ROK":
                    windowsTimeZone = "Korea Standard Time";
                    break;

                case "Singapore":
                    windowsTimeZone = "Singapore Standard Time";
                    break;

                case "Turkey":
                    windowsTimeZone = "Turkey Standard Time";
                    break;

                case "UCT":
                    windowsTimeZone = "UTC";
                    break;

                case "Universal":
                    windowsTimeZone = "UTC";
                    break;

                // The US/ keys mirror city keys: Alaska like Anchorage, Aleutian like Adak,
                // Arizona like Phoenix, Central like Chicago, Eastern like New_York, East-Indiana
                // like Indianapolis, Hawaii like Honolulu, Indiana-Starke like Knox, Michigan like
                // Detroit, Mountain like Denver, Pacific and Pacific-New like Los_Angeles, and
                // Samoa like Pago_Pago.
                case "US/Alaska":
                    windowsTimeZone = "Alaskan Standard Time";
                    break;

                case "US/Aleutian":
                    windowsTimeZone = "Aleutian Standard Time";
                    break;

                case "US/Arizona":
                    windowsTimeZone = "US Mountain Standard Time";
                    break;

                case "US/Central":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "US/Eastern":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "US/East-Indiana":
                    windowsTimeZone = "US Eastern Standard Time";
                    break;

                case "US/Hawaii":
                    windowsTimeZone = "Hawaiian Standard Time";
                    break;

                case "US/Indiana-Starke":
                    windowsTimeZone = "Central Standard Time";
                    break;

                case "US/Michigan":
                    windowsTimeZone = "Eastern Standard Time";
                    break;

                case "US/Mountain":
                    windowsTimeZone = "Mountain Standard Time";
                    break;

                case "US/Pacific":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "US/Pacific-New":
                    windowsTimeZone = "Pacific Standard Time";
                    break;

                case "US/Samoa":
                    windowsTimeZone = "UTC-11";
                    break;

                // The bare key UTC maps to the Windows id of the same spelling. It is one of the
                // few inputs the method returns unchanged.
                case "UTC":
                    windowsTimeZone = "UTC";
                    break;

                // W-SU resolves like Europe/Moscow to "Russian Standard Time".
                case "W-SU":
                    windowsTimeZone = "Russian Standard Time";
                    break;

                case "Zulu":
                    windowsTimeZone = "UTC";
                    break;

                // Any input without a label, including null, different letter case, extra
                // whitespace or a zone absent from the table, lands here. The method then returns
                // null rather than throwing.
                default:
                    windowsTimeZone = null;
                    break;
            }

            // The returned value is either a Windows id literal from a matched case or null, never
            // the string.Empty start value.
            return windowsTimeZone;
        }

        /// <summary>
        /// Resolves an IANA name to a TimeZoneInfo, choosing the method by platform. On Windows it
        /// delegates to the private switch, which returns null for unknown keys. On other platforms
        /// it asks the runtime directly with the IANA name. The failure modes therefore differ by
        /// platform: an unknown name gives null on Windows but an exception elsewhere.
        /// </summary>
        public static TimeZoneInfo GetTimeZoneInfoFromIanaTimeZone(string ianaTimeZone)
        {
            // The local is assigned in both branches of the following if/else, which satisfies C#
            // definite assignment before the return.
            TimeZoneInfo timeZoneInfo;
            // The operating system is checked on each call, not cached, so the choice of branch is
            // made per invocation.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // On Windows the IANA name is first mapped to a Windows id by the private switch
                // and resolved there. Tracing "Asia/Tokyo": the private method calls
                // FindSystemTimeZoneById("Tokyo Standard Time") and returns that zone.
                timeZoneInfo = GetWindowsTimeZoneInfoFromIanaTimeZone(ianaTimeZone);
            }
            else
            {
                // On non-Windows systems the IANA name is passed unchanged to
                // FindSystemTimeZoneById, which resolves it against the system's own time zone
                // data. An unknown name throws TimeZoneNotFoundException and a null argument
                // throws ArgumentNullException, unlike the Windows branch, which returns null for
                // both. Keys listed in the private switch play no part here.
                timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(ianaTimeZone);
            }

            // Returns whichever TimeZoneInfo the branch produced; on Windows this may be null, so
            // callers must check before use.
            return timeZoneInfo;
        }

        /// <summary>
        /// Windows counterpart of the string table. It runs the same kind of exact, case-sensitive
        /// switch and, for a matched key, calls TimeZoneInfo.FindSystemTimeZoneById with the
        /// Windows id. Only the matched label calls into the runtime, so one invocation performs at
        /// most one lookup. If the running system lacks the target id, FindSystemTimeZoneById
        /// throws TimeZoneNotFoundException instead of this method returning null.
        /// </summary>
        private static TimeZoneInfo GetWindowsTimeZoneInfoFromIanaTimeZone(string ianaTimeZone)
        {
            // Left unassigned on purpose: every label and the default branch assign it. A new case
            // added without an assignment would be a compile error under definite assignment, not
            // a silent null.
            TimeZoneInfo timeZoneInfo;
            // The keys and targets here parallel those in GetWindowsTimeZoneFromIanaTimeZone.
            // After editing a mapping there, make the same edit here, or the string method and the
            // Windows TimeZoneInfo path will disagree for that key.
            switch (ianaTimeZone)
            {
                // Tracing "Africa/Abidjan" on Windows: this label matches and the runtime lookup
                // for "Greenwich Standard Time" runs. The zone it returns carries the Windows id,
                // not the IANA name given by the caller, so comparing its Id with the input string
                // will not match.
                case "Africa/Abidjan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Accra":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Addis_Ababa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                // Keys that share a Windows id, such as Algiers, Bangui and Brazzaville here, each
                // make their own FindSystemTimeZoneById call with the same literal. A misspelled
                // literal in one case breaks only that key.
                case "Africa/Algiers":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Asmara":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Asmera":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Bamako":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Bangui":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Banjul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Bissau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Blantyre":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Brazzaville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Bujumbura":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Cairo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Egypt Standard Time");
                    break;

                // Africa/Casablanca resolves to the Morocco zone. If the system has no "Morocco
                // Standard Time" entry, the exception from FindSystemTimeZoneById propagates out
                // through GetTimeZoneInfoFromIanaTimeZone to the caller.
                case "Africa/Casablanca":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Morocco Standard Time");
                    break;

                // Africa/Ceuta yields the same TimeZoneInfo id as Europe/Paris, so code that later
                // groups zones by Id will put these keys together.
                case "Africa/Ceuta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Romance Standard Time");
                    break;

                case "Africa/Conakry":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Dakar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Dar_es_Salaam":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Djibouti":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Douala":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/El_Aaiun":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Morocco Standard Time");
                    break;

                case "Africa/Freetown":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Gaborone":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Harare":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Johannesburg":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Juba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Kampala":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                // Africa/Khartoum requests "Sudan Standard Time", the only request for that id in
                // this switch, so a system lacking it fails for this key alone.
                case "Africa/Khartoum":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Sudan Standard Time");
                    break;

                case "Africa/Kigali":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Kinshasa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Lagos":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Libreville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Lome":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Luanda":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Lubumbashi":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Lusaka":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Malabo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Maputo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Maseru":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Mbabane":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Africa/Mogadishu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Monrovia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Nairobi":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Africa/Ndjamena":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Niamey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Nouakchott":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Ouagadougou":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Porto-Novo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                // Africa/Sao_Tome requests its own "Sao Tome Standard Time" rather than the W.
                // Central Africa zone used by its neighbours.
                case "Africa/Sao_Tome":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Sao Tome Standard Time");
                    break;

                case "Africa/Timbuktu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Africa/Tripoli":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Libya Standard Time");
                    break;

                case "Africa/Tunis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Africa/Windhoek":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Namibia Standard Time");
                    break;

                // America/Adak starts the America/ block of Windows lookups. Its target "Aleutian
                // Standard Time" is also requested by America/Atka and US/Aleutian.
                case "America/Adak":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Aleutian Standard Time");
                    break;

                case "America/Anchorage":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "America/Anguilla":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Antigua":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Araguaina":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tocantins Standard Time");
                    break;

                // The thirteen America/Argentina/ labels and the six flat Argentine city labels
                // all request "Argentina Standard Time". Each call returns a zone with that Id,
                // whichever spelling the caller used.
                case "America/Argentina/Buenos_Aires":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Catamarca":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/ComodRivadavia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Cordoba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Jujuy":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/La_Rioja":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Mendoza":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Rio_Gallegos":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Salta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/San_Juan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/San_Luis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Tucuman":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Argentina/Ushuaia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Aruba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Asuncion":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Paraguay Standard Time");
                    break;

                case "America/Atikokan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Atka":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Aleutian Standard Time");
                    break;

                case "America/Bahia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bahia Standard Time");
                    break;

                // America/Bahia_Banderas requests "Central Standard Time (Mexico)". The
                // parenthesised suffix must match the system's id exactly, or
                // TimeZoneNotFoundException is thrown.
                case "America/Bahia_Banderas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                    break;

                case "America/Barbados":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Belem":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Belize":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Blanc-Sablon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Boa_Vista":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Bogota":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Boise":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Buenos_Aires":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Cambridge_Bay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Campo_Grande":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Brazilian Standard Time");
                    break;

                // America/Cancun requests "Eastern Standard Time (Mexico)", the only lookup of
                // that id.
                case "America/Cancun":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time (Mexico)");
                    break;

                case "America/Caracas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Venezuela Standard Time");
                    break;

                case "America/Catamarca":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Cayenne":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Cayman":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                // America/Chicago requests the US "Central Standard Time"; the Mexican central
                // keys request the suffixed id instead.
                case "America/Chicago":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Chihuahua":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time (Mexico)");
                    break;

                case "America/Coral_Harbour":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Cordoba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Costa_Rica":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Creston":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                case "America/Cuiaba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Brazilian Standard Time");
                    break;

                case "America/Curacao":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                // America/Danmarkshavn requests the id "UTC" from the system list; it does not use
                // the TimeZoneInfo.Utc property. The result depends on the system defining a zone
                // with that id.
                case "America/Danmarkshavn":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "America/Dawson":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "America/Dawson_Creek":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                case "America/Denver":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Detroit":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Dominica":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Edmonton":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Eirunepe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/El_Salvador":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Ensenada":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time (Mexico)");
                    break;

                case "America/Fort_Nelson":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                // America/Fort_Wayne requests "US Eastern Standard Time", like Indianapolis,
                // rather than plain "Eastern Standard Time".
                case "America/Fort_Wayne":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "America/Fortaleza":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Glace_Bay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                case "America/Godthab":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenland Standard Time");
                    break;

                case "America/Goose_Bay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                // America/Grand_Turk requests "Turks And Caicos Standard Time"; the literal must
                // keep its spacing and capital letters to match the Windows entry.
                case "America/Grand_Turk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Turks And Caicos Standard Time");
                    break;

                case "America/Grenada":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Guadeloupe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Guatemala":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Guayaquil":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Guyana":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Halifax":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                case "America/Havana":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cuba Standard Time");
                    break;

                case "America/Hermosillo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                // The America/Indiana/ labels request three different ids, as in the string table:
                // "US Eastern", "Central" and "Eastern Standard Time". A zone obtained for
                // Indiana/Vincennes therefore has a different Id from one obtained for
                // Indiana/Vevay.
                case "America/Indiana/Indianapolis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "America/Indiana/Knox":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Indiana/Marengo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "America/Indiana/Petersburg":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Indiana/Tell_City":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Indiana/Vevay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "America/Indiana/Vincennes":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Indiana/Winamac":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Indianapolis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "America/Inuvik":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Iqaluit":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Jamaica":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Jujuy":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Juneau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "America/Kentucky/Louisville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Kentucky/Monticello":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Knox_IN":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Kralendijk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/La_Paz":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Lima":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Los_Angeles":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "America/Louisville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Lower_Princes":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Maceio":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Managua":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Manaus":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Marigot":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Martinique":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                // America/Matamoros requests the US central zone, while America/Monterrey below
                // requests the Mexican central zone, matching their entries in the string table.
                case "America/Matamoros":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Mazatlan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time (Mexico)");
                    break;

                case "America/Mendoza":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Menominee":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Merida":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                    break;

                case "America/Metlakatla":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "America/Mexico_City":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                    break;

                case "America/Miquelon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Saint Pierre Standard Time");
                    break;

                case "America/Moncton":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                case "America/Monterrey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                    break;

                case "America/Montevideo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Montevideo Standard Time");
                    break;

                case "America/Montserrat":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Nassau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/New_York":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Nipigon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Nome":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                // America/Noronha requests the fixed "UTC-02" id, the same lookup made for
                // Brazil/DeNoronha, Atlantic/South_Georgia and Etc/GMT+2.
                case "America/Noronha":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-02");
                    break;

                case "America/North_Dakota/Beulah":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/North_Dakota/Center":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/North_Dakota/New_Salem":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Ojinaga":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Panama":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Pangnirtung":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Paramaribo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Phoenix":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                case "America/Port_of_Spain":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                // America/Port-au-Prince requests "Haiti Standard Time", the only lookup of that
                // id.
                case "America/Port-au-Prince":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Haiti Standard Time");
                    break;

                case "America/Porto_Acre":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Porto_Velho":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Puerto_Rico":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                // America/Punta_Arenas requests "Magallanes Standard Time", while America/Santiago
                // below requests "Pacific SA Standard Time".
                case "America/Punta_Arenas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Magallanes Standard Time");
                    break;

                case "America/Rainy_River":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Rankin_Inlet":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Recife":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                // America/Regina requests "Canada Central Standard Time", as do Swift_Current and
                // both Saskatchewan keys.
                case "America/Regina":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Canada Central Standard Time");
                    break;

                case "America/Resolute":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Rio_Branco":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "America/Rosario":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Argentina Standard Time");
                    break;

                case "America/Santa_Isabel":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time (Mexico)");
                    break;

                case "America/Santarem":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "America/Santiago":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific SA Standard Time");
                    break;

                case "America/Santo_Domingo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Sao_Paulo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. South America Standard Time");
                    break;

                // America/Scoresbysund requests the Azores zone, the same lookup as
                // Atlantic/Azores.
                case "America/Scoresbysund":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Azores Standard Time");
                    break;

                case "America/Shiprock":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "America/Sitka":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "America/St_Barthelemy":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/St_Johns":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Newfoundland Standard Time");
                    break;

                case "America/St_Kitts":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/St_Lucia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/St_Thomas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/St_Vincent":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Swift_Current":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Canada Central Standard Time");
                    break;

                case "America/Tegucigalpa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "America/Thule":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                case "America/Thunder_Bay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Tijuana":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time (Mexico)");
                    break;

                case "America/Toronto":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "America/Tortola":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Vancouver":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "America/Virgin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "America/Whitehorse":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "America/Winnipeg":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "America/Yakutat":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "America/Yellowknife":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                // The Antarctica/ labels request ids from other regions, matching the string
                // table: Casey gets Singapore, Davis gets SE Asia, Troll gets UTC, Vostok gets
                // Central Asia, and so on.
                case "Antarctica/Casey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Antarctica/Davis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Antarctica/DumontDUrville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Antarctica/Macquarie":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Antarctica/Mawson":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Antarctica/McMurdo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("New Zealand Standard Time");
                    break;

                case "Antarctica/Palmer":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "Antarctica/Rothera":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "Antarctica/South_Pole":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("New Zealand Standard Time");
                    break;

                case "Antarctica/Syowa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                // Antarctica/Troll requests "UTC" from the system list, like Danmarkshavn and the
                // Etc zero-offset keys.
                case "Antarctica/Troll":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Antarctica/Vostok":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Arctic/Longyearbyen":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                // On this path the near-identical ids "Arab", "Arabic" and "Arabian Standard Time"
                // are each requested from the system. Copying the wrong one returns a valid but
                // different zone rather than an error, so such a mistake does not show up as an
                // exception.
                case "Asia/Aden":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arab Standard Time");
                    break;

                case "Asia/Almaty":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Asia/Amman":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Jordan Standard Time");
                    break;

                // Asia/Anadyr and Asia/Kamchatka request "Russia Time Zone 11". The numbered
                // Russian ids must match the system spelling exactly, including the space before
                // the number.
                case "Asia/Anadyr":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russia Time Zone 11");
                    break;

                case "Asia/Aqtau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Aqtobe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Ashgabat":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Ashkhabad":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Atyrau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Baghdad":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arabic Standard Time");
                    break;

                case "Asia/Bahrain":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arab Standard Time");
                    break;

                case "Asia/Baku":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Azerbaijan Standard Time");
                    break;

                case "Asia/Bangkok":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Barnaul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Altai Standard Time");
                    break;

                case "Asia/Beirut":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Middle East Standard Time");
                    break;

                case "Asia/Bishkek":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Asia/Brunei":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                // Asia/Calcutta and Asia/Kolkata both request "India Standard Time", so either
                // spelling yields a zone with the same Id.
                case "Asia/Calcutta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
                    break;

                case "Asia/Chita":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Transbaikal Standard Time");
                    break;

                case "Asia/Choibalsan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Ulaanbaatar Standard Time");
                    break;

                case "Asia/Chongqing":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Chungking":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Colombo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Sri Lanka Standard Time");
                    break;

                case "Asia/Dacca":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bangladesh Standard Time");
                    break;

                case "Asia/Damascus":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Syria Standard Time");
                    break;

                case "Asia/Dhaka":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bangladesh Standard Time");
                    break;

                case "Asia/Dili":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                case "Asia/Dubai":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arabian Standard Time");
                    break;

                case "Asia/Dushanbe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Famagusta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                    break;

                case "Asia/Gaza":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Bank Standard Time");
                    break;

                case "Asia/Harbin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Hebron":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Bank Standard Time");
                    break;

                case "Asia/Ho_Chi_Minh":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Hong_Kong":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Hovd":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Mongolia Standard Time");
                    break;

                // Asia/Irkutsk requests "North Asia East Standard Time". Krasnoyarsk requests
                // "North Asia Standard Time", a different zone despite the shared prefix.
                case "Asia/Irkutsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("North Asia East Standard Time");
                    break;

                case "Asia/Istanbul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Turkey Standard Time");
                    break;

                case "Asia/Jakarta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Jayapura":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                case "Asia/Jerusalem":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Israel Standard Time");
                    break;

                case "Asia/Kabul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Afghanistan Standard Time");
                    break;

                case "Asia/Kamchatka":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russia Time Zone 11");
                    break;

                case "Asia/Karachi":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pakistan Standard Time");
                    break;

                case "Asia/Kashgar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Asia/Kathmandu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Nepal Standard Time");
                    break;

                case "Asia/Katmandu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Nepal Standard Time");
                    break;

                case "Asia/Khandyga":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Yakutsk Standard Time");
                    break;

                case "Asia/Kolkata":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
                    break;

                case "Asia/Krasnoyarsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("North Asia Standard Time");
                    break;

                case "Asia/Kuala_Lumpur":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Asia/Kuching":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Asia/Kuwait":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arab Standard Time");
                    break;

                case "Asia/Macao":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Macau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Magadan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Magadan Standard Time");
                    break;

                case "Asia/Makassar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Asia/Manila":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Asia/Muscat":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arabian Standard Time");
                    break;

                case "Asia/Nicosia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                    break;

                case "Asia/Novokuznetsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("North Asia Standard Time");
                    break;

                // Asia/Novosibirsk requests "N. Central Asia Standard Time"; the abbreviated
                // literal must stay exact for the lookup to succeed.
                case "Asia/Novosibirsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("N. Central Asia Standard Time");
                    break;

                case "Asia/Omsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Omsk Standard Time");
                    break;

                case "Asia/Oral":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Phnom_Penh":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Pontianak":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Pyongyang":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("North Korea Standard Time");
                    break;

                case "Asia/Qatar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arab Standard Time");
                    break;

                case "Asia/Qostanay":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Asia/Qyzylorda":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Qyzylorda Standard Time");
                    break;

                case "Asia/Rangoon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Myanmar Standard Time");
                    break;

                case "Asia/Riyadh":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arab Standard Time");
                    break;

                case "Asia/Saigon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Sakhalin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Sakhalin Standard Time");
                    break;

                case "Asia/Samarkand":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Seoul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Korea Standard Time");
                    break;

                case "Asia/Shanghai":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "Asia/Singapore":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                // Asia/Srednekolymsk requests "Russia Time Zone 10", the only lookup of that id.
                case "Asia/Srednekolymsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russia Time Zone 10");
                    break;

                case "Asia/Taipei":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Taipei Standard Time");
                    break;

                case "Asia/Tashkent":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Asia/Tbilisi":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Georgian Standard Time");
                    break;

                case "Asia/Tehran":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Iran Standard Time");
                    break;

                case "Asia/Tel_Aviv":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Israel Standard Time");
                    break;

                case "Asia/Thimbu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bangladesh Standard Time");
                    break;

                case "Asia/Thimphu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bangladesh Standard Time");
                    break;

                case "Asia/Tokyo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                case "Asia/Tomsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tomsk Standard Time");
                    break;

                case "Asia/Ujung_Pandang":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Asia/Ulaanbaatar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Ulaanbaatar Standard Time");
                    break;

                case "Asia/Ulan_Bator":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Ulaanbaatar Standard Time");
                    break;

                case "Asia/Urumqi":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Asia/Ust-Nera":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Vladivostok Standard Time");
                    break;

                case "Asia/Vientiane":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Asia/Vladivostok":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Vladivostok Standard Time");
                    break;

                case "Asia/Yakutsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Yakutsk Standard Time");
                    break;

                case "Asia/Yangon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Myanmar Standard Time");
                    break;

                // Asia/Yekaterinburg requests "Ekaterinburg Standard Time", whose spelling differs
                // from the key.
                case "Asia/Yekaterinburg":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Ekaterinburg Standard Time");
                    break;

                case "Asia/Yerevan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Caucasus Standard Time");
                    break;

                case "Atlantic/Azores":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Azores Standard Time");
                    break;

                case "Atlantic/Bermuda":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                // Atlantic/Canary, Faeroe, Faroe and Madeira request "GMT Standard Time", while
                // Reykjavik and St_Helena request "Greenwich Standard Time". The returned zones
                // differ accordingly.
                case "Atlantic/Canary":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Atlantic/Cape_Verde":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cape Verde Standard Time");
                    break;

                case "Atlantic/Faeroe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Atlantic/Faroe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Atlantic/Jan_Mayen":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Atlantic/Madeira":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Atlantic/Reykjavik":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Atlantic/South_Georgia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-02");
                    break;

                case "Atlantic/St_Helena":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                case "Atlantic/Stanley":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                // Australia/ACT starts the Australian lookups, which spread over the same eight
                // Windows ids as in the string table.
                case "Australia/ACT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/Adelaide":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cen. Australia Standard Time");
                    break;

                case "Australia/Brisbane":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Australia Standard Time");
                    break;

                case "Australia/Broken_Hill":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cen. Australia Standard Time");
                    break;

                case "Australia/Canberra":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/Currie":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tasmania Standard Time");
                    break;

                case "Australia/Darwin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Central Standard Time");
                    break;

                // Australia/Eucla requests "Aus Central W. Standard Time". Its mixed-case "Aus"
                // must be reproduced exactly in the literal.
                case "Australia/Eucla":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Aus Central W. Standard Time");
                    break;

                case "Australia/Hobart":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tasmania Standard Time");
                    break;

                case "Australia/LHI":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Lord Howe Standard Time");
                    break;

                case "Australia/Lindeman":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Australia Standard Time");
                    break;

                case "Australia/Lord_Howe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Lord Howe Standard Time");
                    break;

                case "Australia/Melbourne":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/North":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Central Standard Time");
                    break;

                case "Australia/NSW":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/Perth":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Australia Standard Time");
                    break;

                case "Australia/Queensland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Australia Standard Time");
                    break;

                case "Australia/South":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cen. Australia Standard Time");
                    break;

                case "Australia/Sydney":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/Tasmania":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tasmania Standard Time");
                    break;

                case "Australia/Victoria":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
                    break;

                case "Australia/West":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Australia Standard Time");
                    break;

                case "Australia/Yancowinna":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cen. Australia Standard Time");
                    break;

                // The Brazil/ labels request the same ids as their city counterparts: Acre like
                // Rio_Branco, DeNoronha like Noronha, East like Sao_Paulo, and West like Manaus.
                case "Brazil/Acre":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "Brazil/DeNoronha":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-02");
                    break;

                case "Brazil/East":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. South America Standard Time");
                    break;

                case "Brazil/West":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                // The Canada/ labels request the same ids as Halifax, Winnipeg, Toronto, Regina,
                // Edmonton, St_Johns, Vancouver and Whitehorse respectively.
                case "Canada/Atlantic":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Atlantic Standard Time");
                    break;

                case "Canada/Central":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "Canada/Eastern":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "Canada/East-Saskatchewan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Canada Central Standard Time");
                    break;

                case "Canada/Mountain":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "Canada/Newfoundland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Newfoundland Standard Time");
                    break;

                case "Canada/Pacific":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "Canada/Saskatchewan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Canada Central Standard Time");
                    break;

                case "Canada/Yukon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "Chile/Continental":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific SA Standard Time");
                    break;

                case "Chile/EasterIsland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Easter Island Standard Time");
                    break;

                // CST6CDT, EST5EDT, MST7MDT and PST8PDT request the daylight-saving US ids, while
                // EST, MST and HST request "SA Pacific", "US Mountain" and "Hawaiian Standard
                // Time".
                case "CST6CDT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "Cuba":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cuba Standard Time");
                    break;

                case "Egypt":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Egypt Standard Time");
                    break;

                case "Eire":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "EST":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "EST5EDT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                // Each zero-offset Etc spelling requests the "UTC" id separately; the returned
                // zones all carry that Id.
                case "Etc/GMT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/GMT+0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                // The Etc/GMT labels keep the inverted IANA sign. Etc/GMT+1 requests "Cape Verde
                // Standard Time", and Etc/GMT-1 requests "W. Central Africa Standard Time".
                case "Etc/GMT+1":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Cape Verde Standard Time");
                    break;

                case "Etc/GMT+10":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Etc/GMT+11":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                case "Etc/GMT+12":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Dateline Standard Time");
                    break;

                case "Etc/GMT+2":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-02");
                    break;

                case "Etc/GMT+3":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Eastern Standard Time");
                    break;

                case "Etc/GMT+4":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Western Standard Time");
                    break;

                case "Etc/GMT+5":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "Etc/GMT+6":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "Etc/GMT+7":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                // Etc/GMT+8 requests "UTC-08" and Etc/GMT+9 requests "UTC-09". These fixed-offset
                // Windows ids must exist on the system for the lookup to succeed.
                case "Etc/GMT+8":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-08");
                    break;

                case "Etc/GMT+9":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-09");
                    break;

                case "Etc/GMT0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/GMT-0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/GMT-1":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Central Africa Standard Time");
                    break;

                case "Etc/GMT-10":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Etc/GMT-11":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                // Etc/GMT-12 requests "UTC+12" and Etc/GMT-13 requests "UTC+13". The plus sign in
                // these literals is part of the Windows id.
                case "Etc/GMT-12":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Etc/GMT-13":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+13");
                    break;

                // Etc/GMT-14 requests "Line Islands Standard Time", the same lookup as
                // Pacific/Kiritimati.
                case "Etc/GMT-14":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Line Islands Standard Time");
                    break;

                case "Etc/GMT-2":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("South Africa Standard Time");
                    break;

                case "Etc/GMT-3":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Etc/GMT-4":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Arabian Standard Time");
                    break;

                case "Etc/GMT-5":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Etc/GMT-6":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Etc/GMT-7":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Etc/GMT-8":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Etc/GMT-9":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                case "Etc/Greenwich":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/UCT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/Universal":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/UTC":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Etc/Zulu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                // The Europe/ labels request the four central-European ids with the same split as
                // the string table: W. Europe, Romance, "Central Europe" and "Central European".
                // The last two differ only by the letters "an" and name separate zones.
                case "Europe/Amsterdam":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Andorra":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Astrakhan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Astrakhan Standard Time");
                    break;

                case "Europe/Athens":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                    break;

                case "Europe/Belfast":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                // Europe/Belgrade requests "Central Europe Standard Time"; Sarajevo, Skopje,
                // Warsaw and Zagreb further on request "Central European Standard Time".
                case "Europe/Belgrade":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Berlin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Bratislava":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Brussels":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Romance Standard Time");
                    break;

                case "Europe/Bucharest":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                    break;

                case "Europe/Budapest":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Busingen":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Chisinau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Europe Standard Time");
                    break;

                case "Europe/Copenhagen":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Romance Standard Time");
                    break;

                case "Europe/Dublin":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Europe/Gibraltar":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Guernsey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                // The nine FLE keys, beginning with Helsinki, each request "FLE Standard Time" and
                // so return zones with one shared Id.
                case "Europe/Helsinki":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Isle_of_Man":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Europe/Istanbul":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Turkey Standard Time");
                    break;

                case "Europe/Jersey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Europe/Kaliningrad":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Kaliningrad Standard Time");
                    break;

                case "Europe/Kiev":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                // Europe/Kirov, Moscow, Simferopol and W-SU request "Russian Standard Time".
                case "Europe/Kirov":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");
                    break;

                case "Europe/Lisbon":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Europe/Ljubljana":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                // Europe/London requests "GMT Standard Time", as do Dublin, Lisbon, GB, Eire,
                // Portugal and the other British Isles keys.
                case "Europe/London":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "Europe/Luxembourg":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Madrid":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Romance Standard Time");
                    break;

                case "Europe/Malta":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Mariehamn":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Minsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Belarus Standard Time");
                    break;

                case "Europe/Monaco":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Moscow":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");
                    break;

                case "Europe/Nicosia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GTB Standard Time");
                    break;

                case "Europe/Oslo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Paris":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Romance Standard Time");
                    break;

                case "Europe/Podgorica":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Prague":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Riga":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Rome":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                // Europe/Samara requests "Russia Time Zone 3", the only lookup of that id.
                case "Europe/Samara":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russia Time Zone 3");
                    break;

                case "Europe/San_Marino":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Sarajevo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
                    break;

                case "Europe/Saratov":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Saratov Standard Time");
                    break;

                case "Europe/Simferopol":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");
                    break;

                case "Europe/Skopje":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
                    break;

                case "Europe/Sofia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Stockholm":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Tallinn":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Tirane":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Europe Standard Time");
                    break;

                case "Europe/Tiraspol":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Europe Standard Time");
                    break;

                case "Europe/Ulyanovsk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Astrakhan Standard Time");
                    break;

                case "Europe/Uzhgorod":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Vaduz":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Vatican":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Vienna":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                case "Europe/Vilnius":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Volgograd":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Volgograd Standard Time");
                    break;

                case "Europe/Warsaw":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
                    break;

                case "Europe/Zagreb":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
                    break;

                case "Europe/Zaporozhye":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("FLE Standard Time");
                    break;

                case "Europe/Zurich":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                    break;

                // GB and GB-Eire request the London zone; lowercase or underscore variants fall to
                // default and return null on this path.
                case "GB":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "GB-Eire":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "GMT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "GMT+0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "GMT0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "GMT-0":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Greenwich":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Hongkong":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                // HST requests "Hawaiian Standard Time", as do Honolulu, Johnston, Rarotonga,
                // Tahiti, US/Hawaii and Etc/GMT+10.
                case "HST":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Iceland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
                    break;

                // The Indian/ labels request ids from Africa, Asia and Mauritius as in the string
                // table; for example, Indian/Cocos returns the Myanmar zone.
                case "Indian/Antananarivo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Indian/Chagos":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Asia Standard Time");
                    break;

                case "Indian/Christmas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SE Asia Standard Time");
                    break;

                case "Indian/Cocos":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Myanmar Standard Time");
                    break;

                case "Indian/Comoro":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Indian/Kerguelen":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Indian/Mahe":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mauritius Standard Time");
                    break;

                case "Indian/Maldives":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Asia Standard Time");
                    break;

                case "Indian/Mauritius":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mauritius Standard Time");
                    break;

                case "Indian/Mayotte":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("E. Africa Standard Time");
                    break;

                case "Indian/Reunion":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mauritius Standard Time");
                    break;

                case "Iran":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Iran Standard Time");
                    break;

                case "Israel":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Israel Standard Time");
                    break;

                case "Jamaica":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
                    break;

                case "Japan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                // Kwajalein requests the fixed "UTC+12" zone, the same lookup as
                // Pacific/Kwajalein.
                case "Kwajalein":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Libya":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Libya Standard Time");
                    break;

                // The Mexico/ labels request the same suffixed Mexican ids as Tijuana, Mazatlan
                // and Mexico_City.
                case "Mexico/BajaNorte":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time (Mexico)");
                    break;

                case "Mexico/BajaSur":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time (Mexico)");
                    break;

                case "Mexico/General":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time (Mexico)");
                    break;

                case "MST":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                case "MST7MDT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "Navajo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "NZ":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("New Zealand Standard Time");
                    break;

                // NZ-CHAT and Pacific/Chatham request "Chatham Islands Standard Time".
                case "NZ-CHAT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Chatham Islands Standard Time");
                    break;

                // Pacific/Apia requests "Samoa Standard Time", whereas Pacific/Samoa and US/Samoa
                // request "UTC-11". Callers therefore get different zones for keys that share the
                // word Samoa.
                case "Pacific/Apia":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Samoa Standard Time");
                    break;

                case "Pacific/Auckland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("New Zealand Standard Time");
                    break;

                // Pacific/Bougainville requests its own "Bougainville Standard Time", separate
                // from the West Pacific zone used for Port_Moresby.
                case "Pacific/Bougainville":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Bougainville Standard Time");
                    break;

                case "Pacific/Chatham":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Chatham Islands Standard Time");
                    break;

                case "Pacific/Chuuk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Pacific/Easter":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Easter Island Standard Time");
                    break;

                case "Pacific/Efate":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Enderbury":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+13");
                    break;

                case "Pacific/Fakaofo":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+13");
                    break;

                case "Pacific/Fiji":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Fiji Standard Time");
                    break;

                case "Pacific/Funafuti":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Pacific/Galapagos":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central America Standard Time");
                    break;

                case "Pacific/Gambier":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-09");
                    break;

                case "Pacific/Guadalcanal":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Guam":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Pacific/Honolulu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Pacific/Johnston":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Pacific/Kiritimati":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Line Islands Standard Time");
                    break;

                case "Pacific/Kosrae":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Kwajalein":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Pacific/Majuro":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                // Pacific/Marquesas requests "Marquesas Standard Time", the only lookup of that
                // id.
                case "Pacific/Marquesas":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Marquesas Standard Time");
                    break;

                case "Pacific/Midway":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                case "Pacific/Nauru":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Pacific/Niue":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                case "Pacific/Norfolk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Norfolk Standard Time");
                    break;

                case "Pacific/Noumea":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Pago_Pago":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                case "Pacific/Palau":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time");
                    break;

                case "Pacific/Pitcairn":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-08");
                    break;

                case "Pacific/Pohnpei":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Ponape":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Pacific Standard Time");
                    break;

                case "Pacific/Port_Moresby":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Pacific/Rarotonga":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Pacific/Saipan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Pacific/Samoa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                case "Pacific/Tahiti":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "Pacific/Tarawa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                // Pacific/Tongatapu requests "Tonga Standard Time", the only lookup of that id.
                case "Pacific/Tongatapu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Tonga Standard Time");
                    break;

                case "Pacific/Truk":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Pacific/Wake":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Pacific/Wallis":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC+12");
                    break;

                case "Pacific/Yap":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("West Pacific Standard Time");
                    break;

                case "Poland":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central European Standard Time");
                    break;

                case "Portugal":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("GMT Standard Time");
                    break;

                case "PRC":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("China Standard Time");
                    break;

                case "PST8PDT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "ROC":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Taipei Standard Time");
                    break;

                case "ROK":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Korea Standard Time");
                    break;

                case "Singapore":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Singapore Standard Time");
                    break;

                case "Turkey":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Turkey Standard Time");
                    break;

                case "UCT":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "Universal":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                // The US/ labels request the same ids as their city counterparts; US/Pacific-New,
                // for example, returns the same zone as US/Pacific.
                case "US/Alaska":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Alaskan Standard Time");
                    break;

                case "US/Aleutian":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Aleutian Standard Time");
                    break;

                case "US/Arizona":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Mountain Standard Time");
                    break;

                case "US/Central":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "US/Eastern":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "US/East-Indiana":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("US Eastern Standard Time");
                    break;

                case "US/Hawaii":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Hawaiian Standard Time");
                    break;

                case "US/Indiana-Starke":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                    break;

                case "US/Michigan":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                    break;

                case "US/Mountain":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Mountain Standard Time");
                    break;

                case "US/Pacific":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "US/Pacific-New":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                    break;

                case "US/Samoa":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC-11");
                    break;

                // The UTC key requests the id "UTC" from the system list, as the other zero-offset
                // spellings do.
                case "UTC":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                case "W-SU":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Russian Standard Time");
                    break;

                case "Zulu":
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("UTC");
                    break;

                // Etc/Unknown is named explicitly but shares the default body, so it returns null
                // exactly like any unlisted key. In the string table it simply falls to default,
                // so both paths give null.
                case "Etc/Unknown":
                default:
                    timeZoneInfo = null;
                    break;
            }

            // The value is a TimeZoneInfo from a matched lookup or null from the default branch.
            // Failed lookups never reach this return, because FindSystemTimeZoneById throws
            // instead.
            return timeZoneInfo;
        }
    }
}
