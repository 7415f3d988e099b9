namespace Simplicity.Internationalization.Telephony
{
    /// <summary>
    /// Represents a list of all countries in the world.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <b>References:</b> Country codes and currency codes were obtained from
    /// <a href="http://www.xe.com/iso3166/db/">xe.com</a> 8/1/07 and 4/3/11.
    /// </para>
    /// </remarks>
    public static class Countries
    {
        /// <summary>
        /// Each field stays null until its property is first read. The property then builds the
        /// instance and keeps it, so later reads return the same object.
        /// </summary>
        private static CountryPhoneInfo m_Unknown;

        /// <summary>
        /// One backing field per country property below. A field is set only by its own getter.
        /// </summary>
        private static CountryPhoneInfo m_Afghanistan;
        private static CountryPhoneInfo m_Albania;
        private static CountryPhoneInfo m_Algeria;
        private static CountryPhoneInfo m_AmericanSamoa;
        private static CountryPhoneInfo m_Andorra;
        private static CountryPhoneInfo m_Angola;
        private static CountryPhoneInfo m_Anguilla;
        private static CountryPhoneInfo m_Antarctica;
        private static CountryPhoneInfo m_Antigua;
        private static CountryPhoneInfo m_Argentina;
        private static CountryPhoneInfo m_Armenia;
        private static CountryPhoneInfo m_Aruba;
        private static CountryPhoneInfo m_Australia;
        private static CountryPhoneInfo m_Austria;
        private static CountryPhoneInfo m_Azerbaijan;
        private static CountryPhoneInfo m_Bahamas;
        private static CountryPhoneInfo m_Bahrain;
        private static CountryPhoneInfo m_Bangladesh;
        private static CountryPhoneInfo m_Barbados;
        private static CountryPhoneInfo m_Belarus;
        private static CountryPhoneInfo m_Belgium;
        private static CountryPhoneInfo m_Belize;
        private static CountryPhoneInfo m_Benin;
        private static CountryPhoneInfo m_Bermuda;
        private static CountryPhoneInfo m_Bhutan;
        private static CountryPhoneInfo m_Bolivia;
        private static CountryPhoneInfo m_Bosnia;
        private static CountryPhoneInfo m_Botswana;
        private static CountryPhoneInfo m_BouvetIsland;
        private static CountryPhoneInfo m_Brazil;
        private static CountryPhoneInfo m_BritishIndianOceanTerritory;
        private static CountryPhoneInfo m_Brunei;
        private static CountryPhoneInfo m_Bulgaria;
        private static CountryPhoneInfo m_BurkinaFaso;
        private static CountryPhoneInfo m_Burundi;
        private static CountryPhoneInfo m_Cambodia;
        private static CountryPhoneInfo m_Cameroon;
        private static CountryPhoneInfo m_Canada;
        private static CountryPhoneInfo m_CapeVerde;
        private static CountryPhoneInfo m_CaymanIslands;
        private static CountryPhoneInfo m_CentralAfricanRepublic;
        private static CountryPhoneInfo m_Chad;
        private static CountryPhoneInfo m_Chile;
        private static CountryPhoneInfo m_China;
        private static CountryPhoneInfo m_ChristmasIsland;
        private static CountryPhoneInfo m_CocosIslands;
        private static CountryPhoneInfo m_Colombia;
        private static CountryPhoneInfo m_Comoros;
        private static CountryPhoneInfo m_Congo;
        private static CountryPhoneInfo m_CookIslands;
        private static CountryPhoneInfo m_CostaRica;
        private static CountryPhoneInfo m_CoteDIvoire;
        private static CountryPhoneInfo m_Croatia;
        private static CountryPhoneInfo m_Cuba;
        private static CountryPhoneInfo m_Cyprus;
        private static CountryPhoneInfo m_CzechRepublic;
        private static CountryPhoneInfo m_Denmark;
        private static CountryPhoneInfo m_DemocraticRepublicOfCongo;
        private static CountryPhoneInfo m_Djibouti;
        private static CountryPhoneInfo m_Dominica;
        private static CountryPhoneInfo m_DominicanRepublic;
        private static CountryPhoneInfo m_EastTimor;
        private static CountryPhoneInfo m_Ecuador;
        private static CountryPhoneInfo m_Egypt;
        private static CountryPhoneInfo m_ElSalvador;
        private static CountryPhoneInfo m_EquatorialGuinea;
        private static CountryPhoneInfo m_Eritrea;
        private static CountryPhoneInfo m_Estonia;
        private static CountryPhoneInfo m_Ethiopia;
        private static CountryPhoneInfo m_FalklandIslands;
        private static CountryPhoneInfo m_FaroeIslands;
        private static CountryPhoneInfo m_Fiji;
        private static CountryPhoneInfo m_Finland;
        private static CountryPhoneInfo m_France;
        private static CountryPhoneInfo m_FrenchGuiana;
        private static CountryPhoneInfo m_FrenchPolynesia;
        private static CountryPhoneInfo m_FrenchSouthernTerritories;
        private static CountryPhoneInfo m_Gabon;
        private static CountryPhoneInfo m_Gambia;
        private static CountryPhoneInfo m_Georgia;
        private static CountryPhoneInfo m_Germany;
        private static CountryPhoneInfo m_Ghana;
        private static CountryPhoneInfo m_Gibraltar;
        private static CountryPhoneInfo m_Greece;
        private static CountryPhoneInfo m_Greenland;
        private static CountryPhoneInfo m_Grenada;
        private static CountryPhoneInfo m_Guadeloupe;
        private static CountryPhoneInfo m_Guam;
        private static CountryPhoneInfo m_Guatemala;
        private static CountryPhoneInfo m_Guinea;
        private static CountryPhoneInfo m_GuineaBissau;
        private static CountryPhoneInfo m_Guyana;
        private static CountryPhoneInfo m_Haiti;
        private static CountryPhoneInfo m_HeardAndMcDonaldIslands;
        private static CountryPhoneInfo m_Honduras;
        private static CountryPhoneInfo m_HongKong;
        private static CountryPhoneInfo m_Hungary;
        private static CountryPhoneInfo m_Iceland;
        private static CountryPhoneInfo m_India;
        private static CountryPhoneInfo m_Indonesia;
        private static CountryPhoneInfo m_Iran;
        private static CountryPhoneInfo m_Iraq;
        private static CountryPhoneInfo m_Ireland;
        private static CountryPhoneInfo m_Israel;
        private static CountryPhoneInfo m_Italy;
        private static CountryPhoneInfo m_Jamaica;
        private static CountryPhoneInfo m_Japan;
        private static CountryPhoneInfo m_Jordan;
        private static CountryPhoneInfo m_Kazakhstan;
        private static CountryPhoneInfo m_Kenya;
        private static CountryPhoneInfo m_Kiribati;
        private static CountryPhoneInfo m_Kosovo;
        private static CountryPhoneInfo m_Kuwait;
        private static CountryPhoneInfo m_Kyrgyzstan;
        private static CountryPhoneInfo m_Lao;
        private static CountryPhoneInfo m_Latvia;
        private static CountryPhoneInfo m_Lebanon;
        private static CountryPhoneInfo m_Lesotho;
        private static CountryPhoneInfo m_Liberia;
        private static CountryPhoneInfo m_LibyanArabJamahiriya;
        private static CountryPhoneInfo m_Liechtenstein;
        private static CountryPhoneInfo m_Lithuania;
        private static CountryPhoneInfo m_Luxembourg;
        private static CountryPhoneInfo m_Macau;
        private static CountryPhoneInfo m_Macedonia;
        private static CountryPhoneInfo m_Madagascar;
        private static CountryPhoneInfo m_Malawi;
        private static CountryPhoneInfo m_Malaysia;
        private static CountryPhoneInfo m_Maldives;
        private static CountryPhoneInfo m_Mali;
        private static CountryPhoneInfo m_Malta;
        private static CountryPhoneInfo m_MarshallIslands;
        private static CountryPhoneInfo m_Martinique;
        private static CountryPhoneInfo m_Mauritania;
        private static CountryPhoneInfo m_Mauritius;
        private static CountryPhoneInfo m_Mayotte;
        private static CountryPhoneInfo m_Mexico;
        private static CountryPhoneInfo m_Micronesia;
        private static CountryPhoneInfo m_Moldova;
        private static CountryPhoneInfo m_Monaco;
        private static CountryPhoneInfo m_Mongolia;
        private static CountryPhoneInfo m_Montserrat;
        private static CountryPhoneInfo m_Morocco;
        private static CountryPhoneInfo m_Mozambique;
        private static CountryPhoneInfo m_Myanmar;
        private static CountryPhoneInfo m_Namibia;
        private static CountryPhoneInfo m_Nauru;
        private static CountryPhoneInfo m_Nepal;
        private static CountryPhoneInfo m_Netherlands;
        private static CountryPhoneInfo m_NetherlandsAntilles;
        private static CountryPhoneInfo m_NewCaledonia;
        private static CountryPhoneInfo m_NewZealand;
        private static CountryPhoneInfo m_Nicaragua;
        private static CountryPhoneInfo m_Niger;
        private static CountryPhoneInfo m_Nigeria;
        private static CountryPhoneInfo m_Niue;
        private static CountryPhoneInfo m_NorfolkIsland;
        private static CountryPhoneInfo m_NorthKorea;
        private static CountryPhoneInfo m_NorthernMarianaIslands;
        private static CountryPhoneInfo m_Norway;
        private static CountryPhoneInfo m_Oman;
        private static CountryPhoneInfo m_Pakistan;
        private static CountryPhoneInfo m_Palau;
        private static CountryPhoneInfo m_Panama;
        private static CountryPhoneInfo m_Palestine;
        private static CountryPhoneInfo m_PapuaNewGuinea;
        private static CountryPhoneInfo m_Paraguay;
        private static CountryPhoneInfo m_Peru;
        private static CountryPhoneInfo m_Philippines;
        private static CountryPhoneInfo m_Pitcairn;
        private static CountryPhoneInfo m_Poland;
        private static CountryPhoneInfo m_Portugal;
        private static CountryPhoneInfo m_PuertoRico;
        private static CountryPhoneInfo m_Qatar;
        private static CountryPhoneInfo m_Reunion;
        private static CountryPhoneInfo m_Romania;
        private static CountryPhoneInfo m_Russia;
        private static CountryPhoneInfo m_Rwanda;
        private static CountryPhoneInfo m_SaintHelena;
        private static CountryPhoneInfo m_SaintKittsAndNevis;
        private static CountryPhoneInfo m_SaintLucia;
        private static CountryPhoneInfo m_SaintPierreAndMiquelon;
        private static CountryPhoneInfo m_SaintVincent;
        private static CountryPhoneInfo m_Samoa;
        private static CountryPhoneInfo m_SanMarino;
        private static CountryPhoneInfo m_SaoTomeAndPrincipe;
        private static CountryPhoneInfo m_SaudiArabia;
        private static CountryPhoneInfo m_Senegal;
        private static CountryPhoneInfo m_Serbia;
        private static CountryPhoneInfo m_Seychelles;
        private static CountryPhoneInfo m_SierraLeone;
        private static CountryPhoneInfo m_Singapore;
        private static CountryPhoneInfo m_Slovakia;
        private static CountryPhoneInfo m_Slovenia;
        private static CountryPhoneInfo m_SolomonIslands;
        private static CountryPhoneInfo m_Somalia;
        private static CountryPhoneInfo m_SouthAfrica;
        private static CountryPhoneInfo m_SouthGeorgiaAndTheSouthSandwichIslands;
        private static CountryPhoneInfo m_SouthKorea;
        private static CountryPhoneInfo m_SouthSudan;
        private static CountryPhoneInfo m_Spain;
        private static CountryPhoneInfo m_SriLanka;
        private static CountryPhoneInfo m_Sudan;
        private static CountryPhoneInfo m_Suriname;
        private static CountryPhoneInfo m_SvalbardAndTheJanMayenIslands;
        private static CountryPhoneInfo m_Swaziland;
        private static CountryPhoneInfo m_Sweden;
        private static CountryPhoneInfo m_Switzerland;
        private static CountryPhoneInfo m_Syria;
        private static CountryPhoneInfo m_Taiwan;
        private static CountryPhoneInfo m_Tajikistan;
        private static CountryPhoneInfo m_Tanzania;
        private static CountryPhoneInfo m_Thailand;
        private static CountryPhoneInfo m_Togo;
        private static CountryPhoneInfo m_Tokelau;
        private static CountryPhoneInfo m_Tonga;
        private static CountryPhoneInfo m_TrinidadAndTobago;
        private static CountryPhoneInfo m_Tunisia;
        private static CountryPhoneInfo m_Turkey;
        private static CountryPhoneInfo m_Turkmenistan;
        private static CountryPhoneInfo m_TurksAndCaicosIslands;
        private static CountryPhoneInfo m_Tuvalu;
        private static CountryPhoneInfo m_Uganda;
        private static CountryPhoneInfo m_Ukraine;
        private static CountryPhoneInfo m_UnitedArabEmirates;
        private static CountryPhoneInfo m_UnitedKingdom;
        private static CountryPhoneInfo m_UnitedStates;
        private static CountryPhoneInfo m_Uruguay;
        private static CountryPhoneInfo m_Uzbekistan;
        private static CountryPhoneInfo m_Vanuatu;
        private static CountryPhoneInfo m_VaticanCity;
        private static CountryPhoneInfo m_Venezuela;
        private static CountryPhoneInfo m_Vietnam;
        private static CountryPhoneInfo m_VirginIslandsBritish;
        private static CountryPhoneInfo m_VirginIslandsUS;
        private static CountryPhoneInfo m_WallisAndFutunaIslands;
        private static CountryPhoneInfo m_WesternSahara;
        private static CountryPhoneInfo m_Yemen;
        private static CountryPhoneInfo m_Zambia;
        private static CountryPhoneInfo m_Zimbabwe;

        #region Unknown
        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents an unknown 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Unknown { get {
                // The unknown entry is built the same lazy way as the real countries, so every
                // field it needs has a value.
                if (m_Unknown == null)
                {
                    // Every text field is empty, not null, so callers can read any part of this
                    // entry without a null check.
                    m_Unknown = new CountryPhoneInfo(Country.Unknown, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                }

                return m_Unknown;
            } }
        #endregion

        #region Get
        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Afghanistan { get {
                if (m_Afghanistan == null)
                {
                    // Arguments in order: the country value, display name, two-letter code,
                    // three-letter code, international dialling prefix, calling code and national
                    // trunk prefix. All codes are strings so leading zeros survive. Stored as a
                    // number, "00" would become 0 and "0011" would become 11.
                    m_Afghanistan = new CountryPhoneInfo(Country.Afghanistan, "Afghanistan", "AF", "AFG", "00", "93", "0");
                }

                return m_Afghanistan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Albania { get {
                if (m_Albania == null)
                {
                    m_Albania = new CountryPhoneInfo(Country.Albania, "Albania", "AL", "ALB", "00", "355", "0");
                }

                return m_Albania;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Algeria { get {
                if (m_Algeria == null)
                {
                    m_Algeria = new CountryPhoneInfo(Country.Algeria, "Algeria", "DZ", "DZA", "00", "213", "7");
                }

                return m_Algeria;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo AmericanSamoa { get {
                if (m_AmericanSamoa == null)
                {
                    m_AmericanSamoa = new CountryPhoneInfo(Country.AmericanSamoa, "American Samoa", "AS", "ASM", "011", "1", "1");
                }

                return m_AmericanSamoa;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Andorra { get {
                if (m_Andorra == null)
                {
                    // An empty last argument means this entry has no trunk prefix, so there are no
                    // digits to strip or add for national dialling.
                    m_Andorra = new CountryPhoneInfo(Country.Andorra, "Andorra", "AD", "AND", "00", "376", "");
                }

                return m_Andorra;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Angola { get {
                if (m_Angola == null)
                {
                    m_Angola = new CountryPhoneInfo(Country.Angola, "Angola", "AO", "AGO", "00", "244", "0");
                }

                return m_Angola;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Anguilla { get {
                if (m_Anguilla == null)
                {
                    m_Anguilla = new CountryPhoneInfo(Country.Anguilla, "Anguilla", "AI", "AIA", "011", "1", "1");
                }

                return m_Anguilla;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Antarctica { get {
                if (m_Antarctica == null)
                {
                    // This calling code has four digits. Code that reads calling codes should not
                    // assume a fixed width.
                    m_Antarctica = new CountryPhoneInfo(Country.Antarctica, "Antarctica", "AQ", "ATA", "0011", "6721", "");
                }

                return m_Antarctica;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Antigua { get {
                if (m_Antigua == null)
                {
                    m_Antigua = new CountryPhoneInfo(Country.Antigua, "Antigua", "AG", "ATG", "011", "1", "1");
                }

                return m_Antigua;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Argentina { get {
                if (m_Argentina == null)
                {
                    m_Argentina = new CountryPhoneInfo(Country.Argentina, "Argentina", "AR", "ARG", "00", "54", "0");
                }

                return m_Argentina;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Armenia { get {
                if (m_Armenia == null)
                {
                    m_Armenia = new CountryPhoneInfo(Country.Armenia, "Armenia", "AM", "ARM", "00", "374", "8");
                }

                return m_Armenia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Aruba { get {
                if (m_Aruba == null)
                {
                    m_Aruba = new CountryPhoneInfo(Country.Aruba, "Aruba", "AW", "ABW", "00", "297", "");
                }

                return m_Aruba;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Australia { get {
                if (m_Australia == null)
                {
                    // This entry uses a country-specific subclass that takes four extra integers
                    // after the trunk prefix. They are passed straight through as given.
                    m_Australia = new CountryPhoneInfo_Australia(Country.Australia, "Australia", "AU", "AUS", "0011", "61", "0", 1, 3, 8, 8);
                }

                return m_Australia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Austria { get {
                if (m_Austria == null)
                {
                    m_Austria = new CountryPhoneInfo(Country.Austria, "Austria", "AT", "AUT", "00", "43", "0");
                }

                return m_Austria;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Azerbaijan { get {
                if (m_Azerbaijan == null)
                {
                    // Here the international prefix is "810" and the trunk prefix is "8". The
                    // international prefix therefore starts with the trunk prefix, so a number
                    // beginning with 8 cannot be told apart by its first digit alone.
                    m_Azerbaijan = new CountryPhoneInfo(Country.Azerbaijan, "Azerbaijan", "AZ", "AZE", "810", "994", "8");
                }

                return m_Azerbaijan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bahamas { get {
                if (m_Bahamas == null)
                {
                    m_Bahamas = new CountryPhoneInfo(Country.Bahamas, "Bahamas", "BS", "BHS", "011", "1", "1");
                }

                return m_Bahamas;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bahrain { get {
                if (m_Bahrain == null)
                {
                    m_Bahrain = new CountryPhoneInfo(Country.Bahrain, "Bahrain", "BH", "BHR", "00", "973", "");
                }

                return m_Bahrain;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bangladesh { get {
                if (m_Bangladesh == null)
                {
                    m_Bangladesh = new CountryPhoneInfo(Country.Bangladesh, "Bangladesh", "BD", "BGD", "00", "880", "0");
                }

                return m_Bangladesh;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Barbados { get {
                if (m_Barbados == null)
                {
                    m_Barbados = new CountryPhoneInfo(Country.Barbados, "Barbados", "BB", "BRB", "011", "1", "1");
                }

                return m_Barbados;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Belarus { get {
                if (m_Belarus == null)
                {
                    m_Belarus = new CountryPhoneInfo(Country.Belarus, "Belarus", "BY", "BLR", "810", "375", "8");
                }

                return m_Belarus;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Belgium { get {
                if (m_Belgium == null)
                {
                    m_Belgium = new CountryPhoneInfo(Country.Belgium, "Belgium", "BE", "BEL", "00", "32", "0");
                }

                return m_Belgium;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Belize { get {
                if (m_Belize == null)
                {
                    m_Belize = new CountryPhoneInfo(Country.Belize, "Belize", "BZ", "BLZ", "00", "501", "0");
                }

                return m_Belize;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Benin { get {
                if (m_Benin == null)
                {
                    m_Benin = new CountryPhoneInfo(Country.Benin, "Benin", "BJ", "BEN", "00", "229", "");
                }

                return m_Benin;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bermuda { get {
                if (m_Bermuda == null)
                {
                    m_Bermuda = new CountryPhoneInfo(Country.Bermuda, "Bermuda", "BM", "BMU", "011", "1", "1");
                }

                return m_Bermuda;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bhutan { get {
                if (m_Bhutan == null)
                {
                    m_Bhutan = new CountryPhoneInfo(Country.Bhutan, "Bhutan", "BT", "BTN", "00", "975", "");
                }

                return m_Bhutan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bolivia { get {
                if (m_Bolivia == null)
                {
                    // The trunk prefix has two digits, "10". Like every prefix here, it is
                    // compared and emitted as a whole string, not as a single digit.
                    m_Bolivia = new CountryPhoneInfo(Country.Bolivia, "Bolivia", "BO", "BOL", "0010", "591", "10");
                }

                return m_Bolivia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bosnia { get {
                if (m_Bosnia == null)
                {
                    m_Bosnia = new CountryPhoneInfo(Country.Bosnia, "Bosnia", "BA", "BIH", "00", "387", "0");
                }

                return m_Bosnia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Botswana { get {
                if (m_Botswana == null)
                {
                    m_Botswana = new CountryPhoneInfo(Country.Botswana, "Botswana", "BW", "BWA", "00", "267", "");
                }

                return m_Botswana;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo BouvetIsland { get {
                if (m_BouvetIsland == null)
                {
                    // Every dialling field is empty for this entry, as for the unknown country.
                    // Only the name and the two ISO codes are filled in.
                    m_BouvetIsland = new CountryPhoneInfo(Country.BouvetIsland, "Bouvet Island", "BV", "BVT", "", "", "");
                }

                return m_BouvetIsland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Brazil { get {
                if (m_Brazil == null)
                {
                    // The trunk prefix "014" keeps its leading zero only because it is stored as
                    // text.
                    m_Brazil = new CountryPhoneInfo(Country.Brazil, "Brazil", "BR", "BRA", "0014", "55", "014");
                }

                return m_Brazil;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo BritishIndianOceanTerritory { get {
                if (m_BritishIndianOceanTerritory == null)
                {
                    m_BritishIndianOceanTerritory = new CountryPhoneInfo(Country.BritishIndianOceanTerritory, "British Indian Ocean Territory", "IO", "IOT", "00", "246", "0");
                }

                return m_BritishIndianOceanTerritory;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Brunei { get {
                if (m_Brunei == null)
                {
                    m_Brunei = new CountryPhoneInfo(Country.Brunei, "Brunei", "BN", "BRN", "00", "673", "0");
                }

                return m_Brunei;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Bulgaria { get {
                if (m_Bulgaria == null)
                {
                    m_Bulgaria = new CountryPhoneInfo(Country.Bulgaria, "Bulgaria", "BG", "BGR", "00", "359", "0");
                }

                return m_Bulgaria;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo BurkinaFaso { get {
                if (m_BurkinaFaso == null)
                {
                    m_BurkinaFaso = new CountryPhoneInfo(Country.BurkinaFaso, "Burkina Faso", "BF", "BFA", "00", "226", "");
                }

                return m_BurkinaFaso;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Burundi { get {
                if (m_Burundi == null)
                {
                    m_Burundi = new CountryPhoneInfo(Country.Burundi, "Burundi", "BI", "BDI", "00", "257", "");
                }

                return m_Burundi;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Cambodia { get {
                if (m_Cambodia == null)
                {
                    m_Cambodia = new CountryPhoneInfo(Country.Cambodia, "Cambodia", "KH", "KHM", "00", "855", "0");
                }

                return m_Cambodia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Cameroon { get {
                if (m_Cameroon == null)
                {
                    m_Cameroon = new CountryPhoneInfo(Country.Cameroon, "Cameroon", "CM", "CMR", "00", "237", "");
                }

                return m_Cameroon;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Canada { get {
                if (m_Canada == null)
                {
                    m_Canada = new CountryPhoneInfo(Country.Canada, "Canada", "CA", "CAN", "011", "1", "1");
                }

                return m_Canada;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CapeVerde { get {
                if (m_CapeVerde == null)
                {
                    m_CapeVerde = new CountryPhoneInfo(Country.CapeVerde, "Cape Verde", "CV", "CPV", "00", "238", "");
                }

                return m_CapeVerde;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CaymanIslands { get {
                if (m_CaymanIslands == null)
                {
                    m_CaymanIslands = new CountryPhoneInfo(Country.CaymanIslands, "Cayman Islands", "KY", "CYM", "011", "1", "1");
                }

                return m_CaymanIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CentralAfricanRepublic { get {
                if (m_CentralAfricanRepublic == null)
                {
                    m_CentralAfricanRepublic = new CountryPhoneInfo(Country.CentralAfricanRepublic, "Central African Republic", "CF", "CAF", "00", "236", "");
                }

                return m_CentralAfricanRepublic;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Chad { get {
                if (m_Chad == null)
                {
                    // This international prefix, "15", has no leading zero. Code should not assume
                    // every international prefix starts with 0.
                    m_Chad = new CountryPhoneInfo(Country.Chad, "Chad", "TD", "TCD", "15", "235", "");
                }

                return m_Chad;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Chile { get {
                if (m_Chile == null)
                {
                    m_Chile = new CountryPhoneInfo(Country.Chile, "Chile", "CL", "CHL", "00", "56", "0");
                }

                return m_Chile;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo China { get {
                if (m_China == null)
                {
                    m_China = new CountryPhoneInfo(Country.China, "China", "CN", "CHN", "00", "86", "0");
                }

                return m_China;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo ChristmasIsland { get {
                if (m_ChristmasIsland == null)
                {
                    m_ChristmasIsland = new CountryPhoneInfo(Country.ChristmasIsland, "Christmas Island", "CX", "CXR", "0011", "618", "0");
                }

                return m_ChristmasIsland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CocosIslands { get {
                if (m_CocosIslands == null)
                {
                    // The calling code "61" is the same as Australia's, so a calling code alone
                    // does not identify a single entry.
                    m_CocosIslands = new CountryPhoneInfo(Country.CocosIslands, "Cocos Islands", "CC", "CCK", "0011", "61", "0");
                }

                return m_CocosIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Colombia { get {
                if (m_Colombia == null)
                {
                    m_Colombia = new CountryPhoneInfo(Country.Colombia, "Colombia", "CO", "COL", "00", "57", "0");
                }

                return m_Colombia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Comoros { get {
                if (m_Comoros == null)
                {
                    m_Comoros = new CountryPhoneInfo(Country.Comoros, "Comoros", "KM", "COM", "00", "269", "");
                }

                return m_Comoros;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Congo { get {
                if (m_Congo == null)
                {
                    m_Congo = new CountryPhoneInfo(Country.Congo, "Congo", "CG", "COG", "00", "242", "");
                }

                return m_Congo;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CookIslands { get {
                if (m_CookIslands == null)
                {
                    // The trunk prefix "00" is the same as the international prefix. A leading
                    // "00" in a number is therefore ambiguous for this entry.
                    m_CookIslands = new CountryPhoneInfo(Country.CookIslands, "Cook Islands", "CK", "COK", "00", "682", "00");
                }

                return m_CookIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CostaRica { get {
                if (m_CostaRica == null)
                {
                    m_CostaRica = new CountryPhoneInfo(Country.CostaRica, "Costa Rica", "CR", "CRI", "00", "506", "");
                }

                return m_CostaRica;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CoteDIvoire { get {
                if (m_CoteDIvoire == null)
                {
                    m_CoteDIvoire = new CountryPhoneInfo(Country.CoteDIvoire, "Cote D'Ivoire", "CI", "CIV", "00", "225", "0");
                }

                return m_CoteDIvoire;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Croatia { get {
                if (m_Croatia == null)
                {
                    m_Croatia = new CountryPhoneInfo(Country.Croatia, "Croatia", "HR", "HRV", "00", "385", "0");
                }

                return m_Croatia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Cuba { get {
                if (m_Cuba == null)
                {
                    m_Cuba = new CountryPhoneInfo(Country.Cuba, "Cuba", "CU", "CUB", "119", "53", "0");
                }

                return m_Cuba;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Cyprus { get {
                if (m_Cyprus == null)
                {
                    m_Cyprus = new CountryPhoneInfo(Country.Cyprus, "Cyprus", "CY", "CYP", "00", "357", "");
                }

                return m_Cyprus;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo CzechRepublic { get {
                if (m_CzechRepublic == null)
                {
                    m_CzechRepublic = new CountryPhoneInfo(Country.CzechRepublic, "Czech Republic", "CZ", "CZE", "00", "420", "");
                }

                return m_CzechRepublic;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Denmark { get {
                if (m_Denmark == null)
                {
                    m_Denmark = new CountryPhoneInfo(Country.Denmark, "Denmark", "DK", "DNK", "00", "45", "");
                }

                return m_Denmark;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo DemocraticRepublicOfCongo { get {
                if (m_DemocraticRepublicOfCongo == null)
                {
                    m_DemocraticRepublicOfCongo = new CountryPhoneInfo(Country.DemocraticRepublicOfCongo, "Democratic Republic Of Congo", "CD", "COD", "00", "243", "0");
                }

                return m_DemocraticRepublicOfCongo;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Djibouti { get {
                if (m_Djibouti == null)
                {
                    m_Djibouti = new CountryPhoneInfo(Country.Djibouti, "Djibouti", "DJ", "DJI", "00", "253", "");
                }

                return m_Djibouti;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Dominica { get {
                if (m_Dominica == null)
                {
                    m_Dominica = new CountryPhoneInfo(Country.Dominica, "Dominica", "DM", "DMA", "011", "1", "1");
                }

                return m_Dominica;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo DominicanRepublic { get {
                if (m_DominicanRepublic == null)
                {
                    m_DominicanRepublic = new CountryPhoneInfo(Country.DominicanRepublic, "Dominican Republic", "DO", "DOM", "011", "1", "1");
                }

                return m_DominicanRepublic;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo EastTimor { get {
                if (m_EastTimor == null)
                {
                    m_EastTimor = new CountryPhoneInfo(Country.EastTimor, "East Timor", "TL", "TLS", "00", "670", "");
                }

                return m_EastTimor;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Ecuador { get {
                if (m_Ecuador == null)
                {
                    m_Ecuador = new CountryPhoneInfo(Country.Ecuador, "Ecuador", "EC", "ECU", "00", "593", "0");
                }

                return m_Ecuador;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Egypt { get {
                if (m_Egypt == null)
                {
                    m_Egypt = new CountryPhoneInfo(Country.Egypt, "Egypt", "EG", "EGY", "00", "20", "0");
                }

                return m_Egypt;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo ElSalvador { get {
                if (m_ElSalvador == null)
                {
                    m_ElSalvador = new CountryPhoneInfo(Country.ElSalvador, "El Salvador", "SV", "SLV", "00", "503", "");
                }

                return m_ElSalvador;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo EquatorialGuinea { get {
                if (m_EquatorialGuinea == null)
                {
                    m_EquatorialGuinea = new CountryPhoneInfo(Country.EquatorialGuinea, "Equatorial Guinea", "GQ", "GNQ", "00", "240", "");
                }

                return m_EquatorialGuinea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Eritrea { get {
                if (m_Eritrea == null)
                {
                    m_Eritrea = new CountryPhoneInfo(Country.Eritrea, "Eritrea", "ER", "ERI", "00", "291", "0");
                }

                return m_Eritrea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Estonia { get {
                if (m_Estonia == null)
                {
                    m_Estonia = new CountryPhoneInfo(Country.Estonia, "Estonia", "EE", "EST", "00", "372", "");
                }

                return m_Estonia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Ethiopia { get {
                if (m_Ethiopia == null)
                {
                    m_Ethiopia = new CountryPhoneInfo(Country.Ethiopia, "Ethiopia", "ET", "ETH", "00", "251", "0");
                }

                return m_Ethiopia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo FalklandIslands { get {
                if (m_FalklandIslands == null)
                {
                    m_FalklandIslands = new CountryPhoneInfo(Country.FalklandIslands, "Falkland Islands", "FK", "FLK", "00", "500", "");
                }

                return m_FalklandIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo FaroeIslands { get {
                if (m_FaroeIslands == null)
                {
                    m_FaroeIslands = new CountryPhoneInfo(Country.FaroeIslands, "Faroe Islands", "FO", "FRO", "00", "298", "");
                }

                return m_FaroeIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Fiji { get {
                if (m_Fiji == null)
                {
                    m_Fiji = new CountryPhoneInfo(Country.Fiji, "Fiji", "FJ", "FJI", "00", "679", "");
                }

                return m_Fiji;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Finland { get {
                if (m_Finland == null)
                {
                    m_Finland = new CountryPhoneInfo(Country.Finland, "Finland", "FI", "FIN", "00", "358", "0");
                }

                return m_Finland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo France { get {
                if (m_France == null)
                {
                    m_France = new CountryPhoneInfo(Country.France, "France", "FR", "FRA", "00", "33", "0");
                }

                return m_France;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo FrenchGuiana { get {
                if (m_FrenchGuiana == null)
                {
                    m_FrenchGuiana = new CountryPhoneInfo(Country.FrenchGuiana, "French Guiana", "GF", "GUF", "00", "594", "");
                }

                return m_FrenchGuiana;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo FrenchPolynesia { get {
                if (m_FrenchPolynesia == null)
                {
                    m_FrenchPolynesia = new CountryPhoneInfo(Country.FrenchPolynesia, "French Polynesia", "PF", "PYF", "00", "689", "");
                }

                return m_FrenchPolynesia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo FrenchSouthernTerritories { get {
                if (m_FrenchSouthernTerritories == null)
                {
                    m_FrenchSouthernTerritories = new CountryPhoneInfo(Country.FrenchSouthernTerritories, "French Southern Territories", "TF", "ATF", "", "", "");
                }

                return m_FrenchSouthernTerritories;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Gabon { get {
                if (m_Gabon == null)
                {
                    m_Gabon = new CountryPhoneInfo(Country.Gabon, "Gabon", "GA", "GAB", "00", "241", "");
                }

                return m_Gabon;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Gambia { get {
                if (m_Gambia == null)
                {
                    m_Gambia = new CountryPhoneInfo(Country.Gambia, "Gambia", "GM", "GMB", "00", "220", "");
                }

                return m_Gambia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Georgia { get {
                if (m_Georgia == null)
                {
                    // The trunk prefix holds a literal '*' after the digit. Code that expects only
                    // digits in this field will meet a non-digit here.
                    m_Georgia = new CountryPhoneInfo(Country.Georgia, "Georgia", "GE", "GEO", "810", "995", "8*");
                }

                return m_Georgia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Germany { get {
                if (m_Germany == null)
                {
                    m_Germany = new CountryPhoneInfo(Country.Germany, "Germany", "DE", "DEU", "00", "49", "0");
                }

                return m_Germany;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Ghana { get {
                if (m_Ghana == null)
                {
                    m_Ghana = new CountryPhoneInfo(Country.Ghana, "Ghana", "GH", "GHA", "00", "233", "");
                }

                return m_Ghana;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Gibraltar { get {
                if (m_Gibraltar == null)
                {
                    m_Gibraltar = new CountryPhoneInfo(Country.Gibraltar, "Gibraltar", "GI", "GIB", "00", "350", "");
                }

                return m_Gibraltar;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Greece { get {
                if (m_Greece == null)
                {
                    m_Greece = new CountryPhoneInfo(Country.Greece, "Greece", "GR", "GRC", "00", "30", "");
                }

                return m_Greece;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Greenland { get {
                if (m_Greenland == null)
                {
                    m_Greenland = new CountryPhoneInfo(Country.Greenland, "Greenland", "GL", "GRL", "009", "299", "");
                }

                return m_Greenland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Grenada { get {
                if (m_Grenada == null)
                {
                    m_Grenada = new CountryPhoneInfo(Country.Grenada, "Grenada", "GD", "GRD", "011", "1", "1");
                }

                return m_Grenada;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Guadeloupe { get {
                if (m_Guadeloupe == null)
                {
                    m_Guadeloupe = new CountryPhoneInfo(Country.Guadeloupe, "Guadeloupe", "GP", "GLP", "00", "590", "");
                }

                return m_Guadeloupe;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Guam { get {
                if (m_Guam == null)
                {
                    m_Guam = new CountryPhoneInfo(Country.Guam, "Guam", "GU", "GUM", "011", "1", "1");
                }

                return m_Guam;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Guatemala { get {
                if (m_Guatemala == null)
                {
                    m_Guatemala = new CountryPhoneInfo(Country.Guatemala, "Guatemala", "GT", "GTM", "00", "502", "");
                }

                return m_Guatemala;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Guinea { get {
                if (m_Guinea == null)
                {
                    m_Guinea = new CountryPhoneInfo(Country.Guinea, "Guinea", "GN", "GIN", "00", "224", "");
                }

                return m_Guinea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo GuineaBissau { get {
                if (m_GuineaBissau == null)
                {
                    m_GuineaBissau = new CountryPhoneInfo(Country.GuineaBissau, "Guinea-Bissau", "GW", "GNB", "00", "245", "");
                }

                return m_GuineaBissau;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Guyana { get {
                if (m_Guyana == null)
                {
                    m_Guyana = new CountryPhoneInfo(Country.Guyana, "Guyana", "GY", "GUY", "00", "592", "");
                }

                return m_Guyana;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Haiti { get {
                if (m_Haiti == null)
                {
                    m_Haiti = new CountryPhoneInfo(Country.Haiti, "Haiti", "HT", "HTI", "00", "509", "");
                }

                return m_Haiti;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo HeardAndMcDonaldIslands { get {
                if (m_HeardAndMcDonaldIslands == null)
                {
                    m_HeardAndMcDonaldIslands = new CountryPhoneInfo(Country.HeardAndMcDonaldIslands, "Heard And McDonald Islands", "HM", "HMD", "", "", "");
                }

                return m_HeardAndMcDonaldIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Honduras { get {
                if (m_Honduras == null)
                {
                    m_Honduras = new CountryPhoneInfo(Country.Honduras, "Honduras", "HN", "HND", "00", "504", "");
                }

                return m_Honduras;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo HongKong { get {
                if (m_HongKong == null)
                {
                    m_HongKong = new CountryPhoneInfo(Country.HongKong, "Hong Kong", "HK", "HKG", "001", "852", "");
                }

                return m_HongKong;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Hungary { get {
                if (m_Hungary == null)
                {
                    // The trunk prefix "06" has two characters, and its leading zero depends on
                    // string storage.
                    m_Hungary = new CountryPhoneInfo(Country.Hungary, "Hungary", "HU", "HUN", "00", "36", "06");
                }

                return m_Hungary;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Iceland { get {
                if (m_Iceland == null)
                {
                    m_Iceland = new CountryPhoneInfo(Country.Iceland, "Iceland", "IS", "ISL", "00", "354", "0");
                }

                return m_Iceland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo India { get {
                if (m_India == null)
                {
                    m_India = new CountryPhoneInfo(Country.India, "India", "IN", "IND", "00", "91", "0");
                }

                return m_India;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Indonesia { get {
                if (m_Indonesia == null)
                {
                    // This entry uses another country-specific subclass with four extra integers,
                    // passed through as given.
                    m_Indonesia = new CountryPhoneInfo_Indonesia(Country.Indonesia, "Indonesia", "ID", "IDN", "001", "62", "0", 3, 3, 7, 12);
                }

                return m_Indonesia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Iran { get {
                if (m_Iran == null)
                {
                    m_Iran = new CountryPhoneInfo(Country.Iran, "Iran", "IR", "IRN", "00", "98", "0");
                }

                return m_Iran;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Iraq { get {
                if (m_Iraq == null)
                {
                    m_Iraq = new CountryPhoneInfo(Country.Iraq, "Iraq", "IQ", "IRQ", "00", "964", "");
                }

                return m_Iraq;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Ireland { get {
                if (m_Ireland == null)
                {
                    m_Ireland = new CountryPhoneInfo(Country.Ireland, "Ireland", "IE", "IRL", "00", "353", "0");
                }

                return m_Ireland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Israel { get {
                if (m_Israel == null)
                {
                    m_Israel = new CountryPhoneInfo(Country.Israel, "Israel", "IL", "ISR", "00", "972", "0");
                }

                return m_Israel;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Italy { get {
                if (m_Italy == null)
                {
                    m_Italy = new CountryPhoneInfo(Country.Italy, "Italy", "IT", "ITA", "00", "39", "");
                }

                return m_Italy;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Jamaica { get {
                if (m_Jamaica == null)
                {
                    m_Jamaica = new CountryPhoneInfo(Country.Jamaica, "Jamaica", "JM", "JAM", "011", "1", "1");
                }

                return m_Jamaica;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Japan { get {
                if (m_Japan == null)
                {
                    m_Japan = new CountryPhoneInfo(Country.Japan, "Japan", "JP", "JPN", "010", "81", "0");
                }

                return m_Japan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Jordan { get {
                if (m_Jordan == null)
                {
                    m_Jordan = new CountryPhoneInfo(Country.Jordan, "Jordan", "JO", "JOR", "00", "962", "0");
                }

                return m_Jordan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kazakhstan { get {
                if (m_Kazakhstan == null)
                {
                    // Calling code "7" is shared with Russia, so a calling code alone does not
                    // identify a single entry.
                    m_Kazakhstan = new CountryPhoneInfo(Country.Kazakhstan, "Kazakhstan", "KZ", "KAZ", "810", "7", "8");
                }

                return m_Kazakhstan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kenya { get {
                if (m_Kenya == null)
                {
                    m_Kenya = new CountryPhoneInfo(Country.Kenya, "Kenya", "KE", "KEN", "00", "254", "0");
                }

                return m_Kenya;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kiribati { get {
                if (m_Kiribati == null)
                {
                    m_Kiribati = new CountryPhoneInfo(Country.Kiribati, "Kiribati", "KI", "KIR", "00", "686", "");
                }

                return m_Kiribati;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kosovo { get {
                if (m_Kosovo == null)
                {
                    m_Kosovo = new CountryPhoneInfo(Country.Kosovo, "Kosovo", "XK", "XKX", "00", "383", "0");
                }

                return m_Kosovo;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kuwait { get {
                if (m_Kuwait == null)
                {
                    m_Kuwait = new CountryPhoneInfo(Country.Kuwait, "Kuwait", "KW", "KWT", "00", "965", "");
                }

                return m_Kuwait;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Kyrgyzstan { get {
                if (m_Kyrgyzstan == null)
                {
                    m_Kyrgyzstan = new CountryPhoneInfo(Country.Kyrgyzstan, "Kyrgyzstan", "KG", "KGZ", "00", "996", "0");
                }

                return m_Kyrgyzstan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Lao { get {
                if (m_Lao == null)
                {
                    m_Lao = new CountryPhoneInfo(Country.Lao, "Lao", "LA", "LAO", "00", "856", "0");
                }

                return m_Lao;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Latvia { get {
                if (m_Latvia == null)
                {
                    m_Latvia = new CountryPhoneInfo(Country.Latvia, "Latvia", "LV", "LVA", "00", "371", "8");
                }

                return m_Latvia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Lebanon { get {
                if (m_Lebanon == null)
                {
                    m_Lebanon = new CountryPhoneInfo(Country.Lebanon, "Lebanon", "LB", "LBN", "00", "961", "0");
                }

                return m_Lebanon;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Lesotho { get {
                if (m_Lesotho == null)
                {
                    m_Lesotho = new CountryPhoneInfo(Country.Lesotho, "Lesotho", "LS", "LSO", "00", "266", "");
                }

                return m_Lesotho;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Liberia { get {
                if (m_Liberia == null)
                {
                    m_Liberia = new CountryPhoneInfo(Country.Liberia, "Liberia", "LR", "LBR", "00", "231", "22");
                }

                return m_Liberia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo LibyanArabJamahiriya { get {
                if (m_LibyanArabJamahiriya == null)
                {
                    m_LibyanArabJamahiriya = new CountryPhoneInfo(Country.LibyanArabJamahiriya, "Libyan Arab Jamahiriya", "LY", "LBY", "00", "218", "0");
                }

                return m_LibyanArabJamahiriya;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Liechtenstein { get {
                if (m_Liechtenstein == null)
                {
                    m_Liechtenstein = new CountryPhoneInfo(Country.Liechtenstein, "Liechtenstein", "LI", "LIE", "00", "423", "");
                }

                return m_Liechtenstein;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Lithuania { get {
                if (m_Lithuania == null)
                {
                    m_Lithuania = new CountryPhoneInfo(Country.Lithuania, "Lithuania", "LT", "LTU", "00", "370", "8");
                }

                return m_Lithuania;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Luxembourg { get {
                if (m_Luxembourg == null)
                {
                    m_Luxembourg = new CountryPhoneInfo(Country.Luxembourg, "Luxembourg", "LU", "LUX", "00", "352", "");
                }

                return m_Luxembourg;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Macau { get {
                if (m_Macau == null)
                {
                    m_Macau = new CountryPhoneInfo(Country.Macau, "Macau", "MO", "MAC", "00", "853", "0");
                }

                return m_Macau;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Macedonia { get {
                if (m_Macedonia == null)
                {
                    m_Macedonia = new CountryPhoneInfo(Country.Macedonia, "Macedonia", "MK", "MKD", "00", "389", "0");
                }

                return m_Macedonia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Madagascar { get {
                if (m_Madagascar == null)
                {
                    m_Madagascar = new CountryPhoneInfo(Country.Madagascar, "Madagascar", "MG", "MDG", "00", "261", "");
                }

                return m_Madagascar;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Malawi { get {
                if (m_Malawi == null)
                {
                    m_Malawi = new CountryPhoneInfo(Country.Malawi, "Malawi", "MW", "MWI", "00", "265", "");
                }

                return m_Malawi;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Malaysia { get {
                if (m_Malaysia == null)
                {
                    m_Malaysia = new CountryPhoneInfo(Country.Malaysia, "Malaysia", "MY", "MYS", "00", "60", "0");
                }

                return m_Malaysia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Maldives { get {
                if (m_Maldives == null)
                {
                    m_Maldives = new CountryPhoneInfo(Country.Maldives, "Maldives", "MV", "MDV", "00", "960", "");
                }

                return m_Maldives;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mali { get {
                if (m_Mali == null)
                {
                    m_Mali = new CountryPhoneInfo(Country.Mali, "Mali", "ML", "MLI", "00", "223", "0");
                }

                return m_Mali;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Malta { get {
                if (m_Malta == null)
                {
                    m_Malta = new CountryPhoneInfo(Country.Malta, "Malta", "MT", "MLT", "00", "356", "21");
                }

                return m_Malta;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo MarshallIslands { get {
                if (m_MarshallIslands == null)
                {
                    m_MarshallIslands = new CountryPhoneInfo(Country.MarshallIslands, "Marshall Islands", "MH", "MHL", "00", "692", "1");
                }

                return m_MarshallIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Martinique { get {
                if (m_Martinique == null)
                {
                    m_Martinique = new CountryPhoneInfo(Country.Martinique, "Martinique", "MQ", "MTQ", "00", "596", "");
                }

                return m_Martinique;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mauritania { get {
                if (m_Mauritania == null)
                {
                    m_Mauritania = new CountryPhoneInfo(Country.Mauritania, "Mauritania", "MR", "MRT", "00", "222", "0");
                }

                return m_Mauritania;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mauritius { get {
                if (m_Mauritius == null)
                {
                    m_Mauritius = new CountryPhoneInfo(Country.Mauritius, "Mauritius", "MU", "MUS", "020", "230", "");
                }

                return m_Mauritius;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mayotte { get {
                if (m_Mayotte == null)
                {
                    // Calling code "269" is shared with Comoros.
                    m_Mayotte = new CountryPhoneInfo(Country.Mayotte, "Mayotte", "YT", "MYT", "00", "269", "");
                }

                return m_Mayotte;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mexico { get {
                if (m_Mexico == null)
                {
                    // This is a country-specific subclass with four extra integers. Its trunk
                    // prefix "01" has two characters.
                    m_Mexico = new CountryPhoneInfo_Mexico(Country.Mexico, "Mexico", "MX", "MEX", "00", "52", "01", 1, 2, 7, 9);
                }

                return m_Mexico;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Micronesia { get {
                if (m_Micronesia == null)
                {
                    m_Micronesia = new CountryPhoneInfo(Country.Micronesia, "Micronesia", "FM", "FSM", "011", "691", "1");
                }

                return m_Micronesia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Moldova { get {
                if (m_Moldova == null)
                {
                    m_Moldova = new CountryPhoneInfo(Country.Moldova, "Moldova", "MD", "MDA", "00", "373", "0");
                }

                return m_Moldova;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Monaco { get {
                if (m_Monaco == null)
                {
                    m_Monaco = new CountryPhoneInfo(Country.Monaco, "Monaco", "MC", "MCO", "00", "377", "0");
                }

                return m_Monaco;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mongolia { get {
                if (m_Mongolia == null)
                {
                    m_Mongolia = new CountryPhoneInfo(Country.Mongolia, "Mongolia", "MN", "MNG", "001", "976", "0");
                }

                return m_Mongolia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Montserrat { get {
                if (m_Montserrat == null)
                {
                    m_Montserrat = new CountryPhoneInfo(Country.Montserrat, "Montserrat", "MS", "MSR", "011", "1", "1");
                }

                return m_Montserrat;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Morocco { get {
                if (m_Morocco == null)
                {
                    m_Morocco = new CountryPhoneInfo(Country.Morocco, "Morocco", "MA", "MAR", "00", "212", "0");
                }

                return m_Morocco;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Mozambique { get {
                if (m_Mozambique == null)
                {
                    m_Mozambique = new CountryPhoneInfo(Country.Mozambique, "Mozambique", "MZ", "MOZ", "00", "258", "0");
                }

                return m_Mozambique;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Myanmar { get {
                if (m_Myanmar == null)
                {
                    m_Myanmar = new CountryPhoneInfo(Country.Myanmar, "Myanmar", "MM", "MMR", "00", "95", "");
                }

                return m_Myanmar;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Namibia { get {
                if (m_Namibia == null)
                {
                    m_Namibia = new CountryPhoneInfo(Country.Namibia, "Namibia", "NA", "NAM", "00", "264", "0");
                }

                return m_Namibia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Nauru { get {
                if (m_Nauru == null)
                {
                    m_Nauru = new CountryPhoneInfo(Country.Nauru, "Nauru", "NR", "NRU", "00", "674", "0");
                }

                return m_Nauru;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Nepal { get {
                if (m_Nepal == null)
                {
                    m_Nepal = new CountryPhoneInfo(Country.Nepal, "Nepal", "NP", "NPL", "00", "977", "0");
                }

                return m_Nepal;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Netherlands { get {
                if (m_Netherlands == null)
                {
                    m_Netherlands = new CountryPhoneInfo(Country.Netherlands, "Netherlands", "NL", "NLD", "00", "31", "0");
                }

                return m_Netherlands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NetherlandsAntilles { get {
                if (m_NetherlandsAntilles == null)
                {
                    m_NetherlandsAntilles = new CountryPhoneInfo(Country.NetherlandsAntilles, "Netherlands Antilles", "AN", "ANT", "00", "599", "0");
                }

                return m_NetherlandsAntilles;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NewCaledonia { get {
                if (m_NewCaledonia == null)
                {
                    m_NewCaledonia = new CountryPhoneInfo(Country.NewCaledonia, "New Caledonia", "NC", "NCL", "00", "687", "");
                }

                return m_NewCaledonia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NewZealand { get {
                if (m_NewZealand == null)
                {
                    // This is a country-specific subclass with four extra integers.
                    m_NewZealand = new CountryPhoneInfo_NewZealand(Country.NewZealand, "New Zealand", "NZ", "NZL", "00", "64", "0", 1, 2, 6, 8);
                }

                return m_NewZealand;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Nicaragua { get {
                if (m_Nicaragua == null)
                {
                    m_Nicaragua = new CountryPhoneInfo(Country.Nicaragua, "Nicaragua", "NI", "NIC", "00", "505", "");
                }

                return m_Nicaragua;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Niger { get {
                if (m_Niger == null)
                {
                    m_Niger = new CountryPhoneInfo(Country.Niger, "Niger", "NE", "NER", "00", "227", "0");
                }

                return m_Niger;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Nigeria { get {
                if (m_Nigeria == null)
                {
                    m_Nigeria = new CountryPhoneInfo(Country.Nigeria, "Nigeria", "NG", "NGA", "009", "234", "0");
                }

                return m_Nigeria;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Niue { get {
                if (m_Niue == null)
                {
                    m_Niue = new CountryPhoneInfo(Country.Niue, "Niue", "NU", "NIU", "00", "683", "");
                }

                return m_Niue;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NorfolkIsland { get {
                if (m_NorfolkIsland == null)
                {
                    m_NorfolkIsland = new CountryPhoneInfo(Country.NorfolkIsland, "Norfolk Island", "NF", "NFK", "00", "672", "");
                }

                return m_NorfolkIsland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NorthKorea { get {
                if (m_NorthKorea == null)
                {
                    m_NorthKorea = new CountryPhoneInfo(Country.NorthKorea, "North Korea", "KP", "PRK", "00", "850", "0");
                }

                return m_NorthKorea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo NorthernMarianaIslands { get {
                if (m_NorthernMarianaIslands == null)
                {
                    m_NorthernMarianaIslands = new CountryPhoneInfo(Country.NorthernMarianaIslands, "Northern Mariana Islands", "MP", "MNP", "011", "1", "1");
                }

                return m_NorthernMarianaIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Norway { get {
                if (m_Norway == null)
                {
                    m_Norway = new CountryPhoneInfo(Country.Norway, "Norway", "NO", "NOR", "00", "47", "");
                }

                return m_Norway;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Oman { get {
                if (m_Oman == null)
                {
                    m_Oman = new CountryPhoneInfo(Country.Oman, "Oman", "OM", "OMN", "00", "968", "");
                }

                return m_Oman;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Pakistan { get {
                if (m_Pakistan == null)
                {
                    m_Pakistan = new CountryPhoneInfo(Country.Pakistan, "Pakistan", "PK", "PAK", "00", "92", "0");
                }

                return m_Pakistan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Palau { get {
                if (m_Palau == null)
                {
                    m_Palau = new CountryPhoneInfo(Country.Palau, "Palau", "PW", "PLW", "00", "680", "");
                }

                return m_Palau;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Panama { get {
                if (m_Panama == null)
                {
                    m_Panama = new CountryPhoneInfo(Country.Panama, "Panama", "PA", "PAN", "00", "507", "");
                }

                return m_Panama;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Palestine { get {
                if (m_Palestine == null)
                {
                    m_Palestine = new CountryPhoneInfo(Country.Palestine, "Palestine", "PS", "PSE", "00", "970", "0");
                }

                return m_Palestine;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo PapuaNewGuinea { get {
                if (m_PapuaNewGuinea == null)
                {
                    m_PapuaNewGuinea = new CountryPhoneInfo(Country.PapuaNewGuinea, "Papua New Guinea", "PG", "PNG", "05", "675", "");
                }

                return m_PapuaNewGuinea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Paraguay { get {
                if (m_Paraguay == null)
                {
                    m_Paraguay = new CountryPhoneInfo(Country.Paraguay, "Paraguay", "PY", "PRY", "002", "595", "0");
                }

                return m_Paraguay;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Peru { get {
                if (m_Peru == null)
                {
                    m_Peru = new CountryPhoneInfo(Country.Peru, "Peru", "PE", "PER", "00", "51", "0");
                }

                return m_Peru;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Philippines { get {
                if (m_Philippines == null)
                {
                    m_Philippines = new CountryPhoneInfo(Country.Philippines, "Philippines", "PH", "PHL", "00", "63", "0");
                }

                return m_Philippines;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Pitcairn { get {
                if (m_Pitcairn == null)
                {
                    m_Pitcairn = new CountryPhoneInfo(Country.Pitcairn, "Pitcairn", "PN", "PCN", "00", "872", "0");
                }

                return m_Pitcairn;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Poland { get {
                if (m_Poland == null)
                {
                    m_Poland = new CountryPhoneInfo(Country.Poland, "Poland", "PL", "POL", "00", "48", "0");
                }

                return m_Poland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Portugal { get {
                if (m_Portugal == null)
                {
                    m_Portugal = new CountryPhoneInfo(Country.Portugal, "Portugal", "PT", "PRT", "00", "351", "");
                }

                return m_Portugal;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo PuertoRico { get {
                if (m_PuertoRico == null)
                {
                    m_PuertoRico = new CountryPhoneInfo(Country.PuertoRico, "Puerto Rico", "PR", "PRI", "011", "1", "1");
                }

                return m_PuertoRico;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Qatar { get {
                if (m_Qatar == null)
                {
                    m_Qatar = new CountryPhoneInfo(Country.Qatar, "Qatar", "QA", "QAT", "00", "974", "");
                }

                return m_Qatar;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Reunion { get {
                if (m_Reunion == null)
                {
                    m_Reunion = new CountryPhoneInfo(Country.Reunion, "Reunion", "RE", "REU", "00", "262", "");
                }

                return m_Reunion;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Romania { get {
                if (m_Romania == null)
                {
                    m_Romania = new CountryPhoneInfo(Country.Romania, "Romania", "RO", "ROM", "00", "40", "0");
                }

                return m_Romania;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Russia { get {
                if (m_Russia == null)
                {
                    m_Russia = new CountryPhoneInfo(Country.Russia, "Russia", "RU", "RUS", "810", "7", "8");
                }

                return m_Russia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Rwanda { get {
                if (m_Rwanda == null)
                {
                    m_Rwanda = new CountryPhoneInfo(Country.Rwanda, "Rwanda", "RW", "RWA", "00", "250", "0");
                }

                return m_Rwanda;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaintHelena { get {
                if (m_SaintHelena == null)
                {
                    m_SaintHelena = new CountryPhoneInfo(Country.SaintHelena, "Saint Helena", "SH", "SHN", "00", "290", "0");
                }

                return m_SaintHelena;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaintKittsAndNevis { get {
                if (m_SaintKittsAndNevis == null)
                {
                    m_SaintKittsAndNevis = new CountryPhoneInfo(Country.SaintKittsAndNevis, "Saint Kitts And Nevis", "KN", "KNA", "011", "1", "1");
                }

                return m_SaintKittsAndNevis;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaintLucia { get {
                if (m_SaintLucia == null)
                {
                    m_SaintLucia = new CountryPhoneInfo(Country.SaintLucia, "Saint Lucia", "LC", "LCA", "011", "1", "1");
                }

                return m_SaintLucia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaintPierreAndMiquelon { get {
                if (m_SaintPierreAndMiquelon == null)
                {
                    m_SaintPierreAndMiquelon = new CountryPhoneInfo(Country.SaintPierreAndMiquelon, "Saint Pierre And Miquelon", "PM", "SPM", "00", "508", "0");
                }

                return m_SaintPierreAndMiquelon;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaintVincent { get {
                if (m_SaintVincent == null)
                {
                    m_SaintVincent = new CountryPhoneInfo(Country.SaintVincent, "Saint Vincent", "VC", "VCT", "011", "1", "1");
                }

                return m_SaintVincent;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Samoa { get {
                if (m_Samoa == null)
                {
                    m_Samoa = new CountryPhoneInfo(Country.Samoa, "Samoa", "WS", "WSM", "00", "685", "");
                }

                return m_Samoa;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SanMarino { get {
                if (m_SanMarino == null)
                {
                    m_SanMarino = new CountryPhoneInfo(Country.SanMarino, "San Marino", "SM", "SMR", "00", "378", "");
                }

                return m_SanMarino;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaoTomeAndPrincipe { get {
                if (m_SaoTomeAndPrincipe == null)
                {
                    m_SaoTomeAndPrincipe = new CountryPhoneInfo(Country.SaoTomeAndPrincipe, "Sao Tome And Principe", "ST", "STP", "00", "239", "0");
                }

                return m_SaoTomeAndPrincipe;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SaudiArabia { get {
                if (m_SaudiArabia == null)
                {
                    m_SaudiArabia = new CountryPhoneInfo(Country.SaudiArabia, "Saudi Arabia", "SA", "SAU", "00", "966", "0");
                }

                return m_SaudiArabia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Senegal { get {
                if (m_Senegal == null)
                {
                    m_Senegal = new CountryPhoneInfo(Country.Senegal, "Senegal", "SN", "SEN", "00", "221", "");
                }

                return m_Senegal;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Serbia { get {
                if (m_Serbia == null)
                {
                    m_Serbia = new CountryPhoneInfo(Country.Serbia, "Serbia", "RS", "SRB", "99", "381", "0");
                }

                return m_Serbia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Seychelles { get {
                if (m_Seychelles == null)
                {
                    m_Seychelles = new CountryPhoneInfo(Country.Seychelles, "Seychelles", "SC", "SYC", "00", "248", "");
                }

                return m_Seychelles;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SierraLeone { get {
                if (m_SierraLeone == null)
                {
                    m_SierraLeone = new CountryPhoneInfo(Country.SierraLeone, "Sierra Leone", "SL", "SLE", "00", "232", "0");
                }

                return m_SierraLeone;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Singapore { get {
                if (m_Singapore == null)
                {
                    m_Singapore = new CountryPhoneInfo(Country.Singapore, "Singapore", "SG", "SGP", "001", "65", "");
                }

                return m_Singapore;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Slovakia { get {
                if (m_Slovakia == null)
                {
                    m_Slovakia = new CountryPhoneInfo(Country.Slovakia, "Slovakia", "SK", "SVK", "00", "421", "0");
                }

                return m_Slovakia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Slovenia { get {
                if (m_Slovenia == null)
                {
                    m_Slovenia = new CountryPhoneInfo(Country.Slovenia, "Slovenia", "SI", "SVN", "00", "386", "0");
                }

                return m_Slovenia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SolomonIslands { get {
                if (m_SolomonIslands == null)
                {
                    m_SolomonIslands = new CountryPhoneInfo(Country.SolomonIslands, "Solomon Islands", "SB", "SLB", "00", "677", "");
                }

                return m_SolomonIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Somalia { get {
                if (m_Somalia == null)
                {
                    m_Somalia = new CountryPhoneInfo(Country.Somalia, "Somalia", "SO", "SOM", "00", "252", "");
                }

                return m_Somalia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SouthAfrica { get {
                if (m_SouthAfrica == null)
                {
                    m_SouthAfrica = new CountryPhoneInfo(Country.SouthAfrica, "South Africa", "ZA", "ZAF", "09", "27", "0");
                }

                return m_SouthAfrica;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SouthGeorgiaAndTheSouthSandwichIslands { get {
                if (m_SouthGeorgiaAndTheSouthSandwichIslands == null)
                {
                    m_SouthGeorgiaAndTheSouthSandwichIslands = new CountryPhoneInfo(Country.SouthGeorgiaAndTheSouthSandwichIslands, "South Georgia And The South Sandwich Islands", "GS", "SGS", "", "", "");
                }

                return m_SouthGeorgiaAndTheSouthSandwichIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SouthKorea { get {
                if (m_SouthKorea == null)
                {
                    // This is a country-specific subclass with four extra integers.
                    m_SouthKorea = new CountryPhoneInfo_SouthKorea(Country.SouthKorea, "South Korea", "KR", "KOR", "001", "82", "0", 2, 2, 7, 8);
                }

                return m_SouthKorea;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SouthSudan { get {
                if (m_SouthSudan == null)
                {
                    m_SouthSudan = new CountryPhoneInfo(Country.SouthSudan, "South Sudan", "SS", "SSD", "00", "211", "");
                }

                return m_SouthSudan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Spain { get {
                if (m_Spain == null)
                {
                    m_Spain = new CountryPhoneInfo(Country.Spain, "Spain", "ES", "ESP", "00", "34", "");
                }

                return m_Spain;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SriLanka { get {
                if (m_SriLanka == null)
                {
                    m_SriLanka = new CountryPhoneInfo(Country.SriLanka, "Sri Lanka", "LK", "LKA", "00", "94", "0");
                }

                return m_SriLanka;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Sudan { get {
                if (m_Sudan == null)
                {
                    m_Sudan = new CountryPhoneInfo(Country.Sudan, "Sudan", "SD", "SDN", "00", "249", "0");
                }

                return m_Sudan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Suriname { get {
                if (m_Suriname == null)
                {
                    m_Suriname = new CountryPhoneInfo(Country.Suriname, "Suriname", "SR", "SUR", "00", "597", "0");
                }

                return m_Suriname;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo SvalbardAndTheJanMayenIslands { get {
                if (m_SvalbardAndTheJanMayenIslands == null)
                {
                    // Calling code "47" is shared with Norway, so a calling code alone does not
                    // identify a single entry.
                    m_SvalbardAndTheJanMayenIslands = new CountryPhoneInfo(Country.SvalbardAndTheJanMayenIslands, "Svalbard And The Jan Mayen Islands", "SJ", "SJM", "00", "47", "");
                }

                return m_SvalbardAndTheJanMayenIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Swaziland { get {
                if (m_Swaziland == null)
                {
                    m_Swaziland = new CountryPhoneInfo(Country.Swaziland, "Swaziland", "SZ", "SWZ", "00", "268", "");
                }

                return m_Swaziland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Sweden { get {
                if (m_Sweden == null)
                {
                    m_Sweden = new CountryPhoneInfo(Country.Sweden, "Sweden", "SE", "SWE", "00", "46", "0");
                }

                return m_Sweden;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Switzerland { get {
                if (m_Switzerland == null)
                {
                    m_Switzerland = new CountryPhoneInfo(Country.Switzerland, "Switzerland", "CH", "CHE", "00", "41", "0");
                }

                return m_Switzerland;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Syria { get {
                if (m_Syria == null)
                {
                    m_Syria = new CountryPhoneInfo(Country.Syria, "Syria", "SY", "SYR", "00", "963", "0");
                }

                return m_Syria;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Taiwan { get {
                if (m_Taiwan == null)
                {
                    m_Taiwan = new CountryPhoneInfo(Country.Taiwan, "Taiwan", "TW", "TWN", "002", "886", "");
                }

                return m_Taiwan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tajikistan { get {
                if (m_Tajikistan == null)
                {
                    m_Tajikistan = new CountryPhoneInfo(Country.Tajikistan, "Tajikistan", "TJ", "TJK", "810", "992", "8");
                }

                return m_Tajikistan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tanzania { get {
                if (m_Tanzania == null)
                {
                    m_Tanzania = new CountryPhoneInfo(Country.Tanzania, "Tanzania", "TZ", "TZA", "00", "255", "0");
                }

                return m_Tanzania;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Thailand { get {
                if (m_Thailand == null)
                {
                    m_Thailand = new CountryPhoneInfo(Country.Thailand, "Thailand", "TH", "THA", "001", "66", "0");
                }

                return m_Thailand;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Togo { get {
                if (m_Togo == null)
                {
                    m_Togo = new CountryPhoneInfo(Country.Togo, "Togo", "TG", "TGO", "00", "228", "");
                }

                return m_Togo;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tokelau { get {
                if (m_Tokelau == null)
                {
                    m_Tokelau = new CountryPhoneInfo(Country.Tokelau, "Tokelau", "TK", "TKL", "00", "690", "");
                }

                return m_Tokelau;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tonga { get {
                if (m_Tonga == null)
                {
                    m_Tonga = new CountryPhoneInfo(Country.Tonga, "Tonga", "TO", "TON", "00", "676", "");
                }

                return m_Tonga;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo TrinidadAndTobago { get {
                if (m_TrinidadAndTobago == null)
                {
                    m_TrinidadAndTobago = new CountryPhoneInfo(Country.TrinidadAndTobago, "Trinidad And Tobago", "TT", "TTO", "011", "1", "1");
                }

                return m_TrinidadAndTobago;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tunisia { get {
                if (m_Tunisia == null)
                {
                    m_Tunisia = new CountryPhoneInfo(Country.Tunisia, "Tunisia", "TN", "TUN", "00", "216", "");
                }

                return m_Tunisia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Turkey { get {
                if (m_Turkey == null)
                {
                    m_Turkey = new CountryPhoneInfo(Country.Turkey, "Turkey", "TR", "TUR", "00", "90", "0");
                }

                return m_Turkey;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Turkmenistan { get {
                if (m_Turkmenistan == null)
                {
                    m_Turkmenistan = new CountryPhoneInfo(Country.Turkmenistan, "Turkmenistan", "TM", "TKM", "810", "993", "8");
                }

                return m_Turkmenistan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo TurksAndCaicosIslands { get {
                if (m_TurksAndCaicosIslands == null)
                {
                    m_TurksAndCaicosIslands = new CountryPhoneInfo(Country.TurksAndCaicosIslands, "Turks And Caicos Islands", "TC", "TCA", "011", "1", "1");
                }

                return m_TurksAndCaicosIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Tuvalu { get {
                if (m_Tuvalu == null)
                {
                    m_Tuvalu = new CountryPhoneInfo(Country.Tuvalu, "Tuvalu", "TV", "TUV", "00", "688", "");
                }

                return m_Tuvalu;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Uganda { get {
                if (m_Uganda == null)
                {
                    // The international prefix "000" is three zeros. It would collapse to 0 if
                    // stored as a number.
                    m_Uganda = new CountryPhoneInfo(Country.Uganda, "Uganda", "UG", "UGA", "000", "256", "0");
                }

                return m_Uganda;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Ukraine { get {
                if (m_Ukraine == null)
                {
                    m_Ukraine = new CountryPhoneInfo(Country.Ukraine, "Ukraine", "UA", "UKR", "810", "380", "8");
                }

                return m_Ukraine;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo UnitedArabEmirates { get {
                if (m_UnitedArabEmirates == null)
                {
                    m_UnitedArabEmirates = new CountryPhoneInfo(Country.UnitedArabEmirates, "United Arab Emirates", "AE", "ARE", "00", "971", "0");
                }

                return m_UnitedArabEmirates;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo UnitedKingdom { get {
                if (m_UnitedKingdom == null)
                {
                    m_UnitedKingdom = new CountryPhoneInfo(Country.UnitedKingdom, "United Kingdom", "GB", "GBR", "00", "44", "0");
                }

                return m_UnitedKingdom;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo UnitedStates { get {
                if (m_UnitedStates == null)
                {
                    // This is a country-specific subclass with four extra integers. Calling code
                    // "1" is shared by every entry whose international prefix is "011" and whose
                    // trunk prefix is "1", so a calling code alone does not identify a single
                    // entry.
                    m_UnitedStates = new CountryPhoneInfo_UnitedStates(Country.UnitedStates, "United States", "US", "USA", "011", "1", "1", 3, 3, 7, 7);
                }

                return m_UnitedStates;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Uruguay { get {
                if (m_Uruguay == null)
                {
                    m_Uruguay = new CountryPhoneInfo(Country.Uruguay, "Uruguay", "UY", "URY", "00", "598", "0");
                }

                return m_Uruguay;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Uzbekistan { get {
                if (m_Uzbekistan == null)
                {
                    m_Uzbekistan = new CountryPhoneInfo(Country.Uzbekistan, "Uzbekistan", "UZ", "UZB", "810", "998", "8");
                }

                return m_Uzbekistan;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Vanuatu { get {
                if (m_Vanuatu == null)
                {
                    m_Vanuatu = new CountryPhoneInfo(Country.Vanuatu, "Vanuatu", "VU", "VUT", "00", "678", "");
                }

                return m_Vanuatu;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo VaticanCity { get {
                if (m_VaticanCity == null)
                {
                    m_VaticanCity = new CountryPhoneInfo(Country.VaticanCity, "Vatican City", "VA", "VAT", "00", "379", "");
                }

                return m_VaticanCity;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Venezuela { get {
                if (m_Venezuela == null)
                {
                    m_Venezuela = new CountryPhoneInfo(Country.Venezuela, "Venezuela", "VE", "VEN", "00", "58", "0");
                }

                return m_Venezuela;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Vietnam { get {
                if (m_Vietnam == null)
                {
                    m_Vietnam = new CountryPhoneInfo(Country.Vietnam, "Vietnam", "VN", "VNM", "00", "84", "0");
                }

                return m_Vietnam;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo VirginIslandsBritish { get {
                if (m_VirginIslandsBritish == null)
                {
                    m_VirginIslandsBritish = new CountryPhoneInfo(Country.VirginIslandsBritish, "Virgin Islands (British)", "VG", "VGB", "011", "1", "1");
                }

                return m_VirginIslandsBritish;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo VirginIslandsUS { get {
                if (m_VirginIslandsUS == null)
                {
                    m_VirginIslandsUS = new CountryPhoneInfo(Country.VirginIslandsUS, "Virgin Islands (U.S.)", "VI", "VIR", "011", "1", "1");
                }

                return m_VirginIslandsUS;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo WallisAndFutunaIslands { get {
                if (m_WallisAndFutunaIslands == null)
                {
                    m_WallisAndFutunaIslands = new CountryPhoneInfo(Country.WallisAndFutunaIslands, "Wallis And Futuna Islands", "WF", "WLF", "19", "681", "");
                }

                return m_WallisAndFutunaIslands;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo WesternSahara { get {
                if (m_WesternSahara == null)
                {
                    // Every dialling field is empty for this entry. Only the name and the two ISO
                    // codes are filled in.
                    m_WesternSahara = new CountryPhoneInfo(Country.WesternSahara, "Western Sahara", "EH", "ESH", "", "", "");
                }

                return m_WesternSahara;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Yemen { get {
                if (m_Yemen == null)
                {
                    m_Yemen = new CountryPhoneInfo(Country.Yemen, "Yemen", "YE", "YEM", "00", "967", "0");
                }

                return m_Yemen;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Zambia { get {
                if (m_Zambia == null)
                {
                    m_Zambia = new CountryPhoneInfo(Country.Zambia, "Zambia", "ZM", "ZMB", "00", "260", "0");
                }

                return m_Zambia;
            } }

        /// <summary>
        /// Gets an instance of <see cref="CountryPhoneInfo"/> that represents this 
        /// country.
        /// </summary>
        public static CountryPhoneInfo Zimbabwe { get {
                if (m_Zimbabwe == null)
                {
                    m_Zimbabwe = new CountryPhoneInfo(Country.Zimbabwe, "Zimbabwe", "ZW", "ZWE", "00", "263", "0");
                }

                return m_Zimbabwe;
            } }
        #endregion
    }
}
