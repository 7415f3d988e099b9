/*
 * Defines the settings object graph that XmlSerializer fills from the embedded config.xml
 * resource, plus a static Config class that loads it once on first access. Config.AppSettings
 * calls FileReader.ReadXMLFile<AppConfig>, which may decrypt the resource before deserializing,
 * and caches the result for the life of the process. AppConfig holds scalar settings, nested
 * objects such as APIConfig, Modules and CacheConfiguration, and lists such as Countries and
 * ExternalLinks. Each public read/write property maps to an XML element of the same name.
 * Properties marked XmlIgnore are never filled from the file and stay null until other code
 * assigns them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Simplicity.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using PriroTix.UI.Helpers;

namespace PriroTix.UI.Core
{
    #region Config

    /// <summary>
    /// Process-wide holder for the loaded settings; there is no reset, so the first successful load
    /// is kept for all later reads.
    /// </summary>
    public static class Config
    {
        #region Member variables

        /// <summary>
        /// Guards the one-time load in AppSettings.
        /// </summary>
        static object m_ApplicationSettingsSyncLock = new Object();
        /// <summary>
        /// Cached result of the first load; null until AppSettings succeeds.
        /// </summary>
        static AppConfig m_AppSettings = null;

        static object m_PlatformSettingsSyncLock = new Object();

        #endregion

        #region Properties

        /// <summary>
        /// Loads lazily with double-checked locking. The outer null check avoids taking the lock on
        /// every read. The inner check stops a thread that waited on the lock from reading the
        /// resource a second time. If ReadXMLFile returns null, for example when the resource is
        /// missing, nothing is cached and the next read tries again. A deserialization exception
        /// propagates out of this getter.
        /// </summary>
        public static AppConfig AppSettings
        {
            get
            {
                if (m_AppSettings == null)
                {
                    lock (m_ApplicationSettingsSyncLock)
                    {
                        if (m_AppSettings == null)
                        {
                            m_AppSettings = Core.FileReader.ReadXMLFile<AppConfig>("config.xml");
                        }
                    }
                }                    

                return m_AppSettings;
            }
        }
        #endregion
    }

    #endregion

    #region AppConfig

    /// <summary>
    /// Root type for config.xml, so XmlSerializer expects a root element named AppConfig.
    /// Value-type settings absent from the file keep their defaults, so a missing page size reads
    /// as 0 and a missing date as DateTime.MinValue, while missing lists and nested objects stay
    /// null.
    /// </summary>
    public class AppConfig
    {
        // Config
        public APIConfig APIConfig { get; set; }
        public Modules Modules { get; set; }
        public PushNotificationConfiguration PushNotificationConfiguration { get; set; }
        public AnalyticsConfiguration AnalyticsConfiguration { get; set; }
        public CacheConfiguration CacheConfig { get; set; }
        public string DefaultIDD { get; set; }
        public int NoInternetDisplayLimitMinutes { get; set; }
        public int TransactionsPageSize { get; set; }
        public int OffersPageSize { get; set; }
        public int FeaturedOffersPageSize { get; set; }
        public int VouchersPageSize { get; set; }
        public int OrdersPageSize { get; set; }
        public string EntryPageKeyCode { get; set; }
        public string ExitPageKeyCode { get; set; }

        /// <summary>
        /// Parsed in the xs:dateTime format that XmlSerializer requires; any other text makes the
        /// whole load throw.
        /// </summary>
        public DateTime DateDefaultMinimum { get; set; }
        public DateTime DateDefaultMaximum { get; set; }

        public int DateDefaultDateOfBirthOffsetInYears { get; set; }

        public int MinimumAge { get; set; }

        public int LoadingDelayInMilliseconds { get; set; }
        public int SearchDelayInMilliseconds { get; set; }
        public int LoadMoreItemsDelayInMilliseconds { get; set; }
        public int LoadingPageDelayInMilliseconds { get; set; }
        public int LoginDelayInMilliseconds { get; set; }
        public int DefaultSearchPeriodInMonths { get; set; }
        /// <summary>
        /// Held as plain pattern strings; loading does not check that they are valid regular
        /// expressions.
        /// </summary>
        public string ValidationRegexEmail { get; set; }
        public string ValidationRegexPassword { get; set; }

        /// <summary>
        /// XmlSerializer reads each list from a wrapper element holding one child per item, e.g.
        /// Titles containing string elements.
        /// </summary>
        public List<string> Titles { get; set; }

        public List<Country> Countries { get; set; }

        public List<Gender> Genders { get; set; }

        public List<AddressField> AddressFields { get; set; }

        public List<State> States { get; set; }               

        public string DomainName { get; set; }
        public List<DomainName> DomainNames { get; set; }

        public List<ExternalLink> ExternalLinks { get; set; }

        public List<WebViewUrl> WebViewUrls { get; set; }

        public List<HandOffUrl> HandOffUrls { get; set; }

        /// <summary>
        /// Read together as a unit and an amount, like the pairs in CacheConfigurationItem;
        /// PeriodTypes is parsed from the enum member name in the XML.
        /// </summary>
        public PeriodTypes AskToRatePeriodType { get; set; }
        public int AskToRateAgainAfterValue { get; set; }

        public PeriodTypes ShowNotificationAfterPeriodType { get; set; }
        public int ShowNotificationAfterValue { get; set; }

        public PeriodTypes ShowTrackingRequestAfterPeriodType { get; set; }
        public int ShowTrackingRequestAfterValue { get; set; }

        public int ShowSwipePopupMinutes { get; set; }

        public string TransferTokenTrustId { get; set; }

        public bool LocationEnabled { get; set; }

        public int MealTimeVerificationIntervalInSeconds { get; set; }

        public int PostCodeRequiredNumberOfDigits { get; set; }

        public int MaximumOrderQuantityForCateringAndSides { get; set; }

        public int PickupWindowInMinutes { get; set; }

        public int NumberOfTokenEarnedForSmallestBuild { get; set; }
        public int NumberOfTokenEarnedForLargestBuild { get; set; }

        public string GameSupportEmailAddress { get; set; }

        public LocaleConfiguration LocaleConfig { get; set; }

        /// <summary>
        /// XmlIgnore keeps these formats out of config.xml; they are null until code assigns them
        /// after loading.
        /// </summary>
        [XmlIgnore]
        public string DateFormatDefault { get; set; }
        [XmlIgnore]
        public string DateFormatDayMonth { get; set; }
        [XmlIgnore]
        public string DateFormatMonthYear { get; set; }

        #region Texts

        // AlertDefault
        [XmlIgnore]
        public string ErrorAlertDefaultTitle { get; set; }
        /// <summary>
        /// All texts in this region are XmlIgnore, so each one is null until code assigns it after
        /// the load.
        /// </summary>
        [XmlIgnore]
        public string ErrorAlertDefaultMessage { get; set; }
        [XmlIgnore]
        public string ErrorAlertDefaultButtonText { get; set; }
        [XmlIgnore]
        public string ErrorAlertDefaultBackgroundTaskMessage { get; set; }

        // AlertConnectionNotAvailable
        [XmlIgnore]
        public string ErrorAlertConnectionNotAvailableTitle { get; set; }
        [XmlIgnore]
        public string ErrorAlertConnectionNotAvailableMessage { get; set; }
        [XmlIgnore]
        public string ErrorAlertConnectionNotAvailableButtonText { get; set; }

        // AlertLogoutBadAuthToken
        [XmlIgnore]
        public string ErrorAlertLogoutBadAuthTokenTitle { get; set; }
        [XmlIgnore]
        public string ErrorAlertLogoutBadAuthTokenMessage { get; set; }
        [XmlIgnore]
        public string ErrorAlertLogoutBadAuthTokenButtonText { get; set; }

        // OverlayActivity Descripters
        [XmlIgnore]
        public string OverlayActivityDescriptorDefault { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorLoading { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorSaving { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorJoining { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorLoggingIn { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorSearching { get; set; }
        [XmlIgnore]
        public string OverlayActivityDescriptorSubmitting { get; set; }

        #endregion
    }

    #endregion

    #region Modules

    /// <summary>
    /// Feature switches read from config.xml; a switch missing from the file is false.
    /// </summary>
    public class Modules
    {
        public bool Reward { get; set; }
        public bool Voucher { get; set; }
        public bool Gift { get; set; }
        public bool StoreLocator { get; set; }
        public bool RemoteOrder { get; set; }
        /// <summary>
        /// Computed and get-only, so XmlSerializer neither reads nor writes it; e.g. Gift false and
        /// Reward true gives true.
        /// </summary>
        public bool GiftOrReward => (this.Gift || this.Reward);
        public bool GiftOrRemote => (this.Gift || this.RemoteOrder);
        public bool Combo { get; set; }
        public bool Merchandise { get; set; }
        public bool Delivery { get; set; }
        public bool Game { get; set; }
    }

    #endregion

    #region PushNotificationConfiguration

    public class PushNotificationConfiguration
    {
        public string NotificationChannelName { get; set; }

        public string NotificationHubName { get; set; }

        public string PushNotificationListenerConnectionString { get; set; }

        /// <summary>
        /// Null, not an empty list, when the element is absent.
        /// </summary>
        public List<string> SubscriptionTags { get; set; }

        public string FCMTemplateBody { get; set; }

        public string APNTemplateBody { get; set; }

        public string FirebaseProjectNumber { get; set; }

        public bool UseFirebaseInstallationsForTokenRequest { get; set; }
    }

    #endregion

    #region AnalyticsConfiguration

    /// <summary>
    /// Both providers are read as enum member names.
    /// </summary>
    public class AnalyticsConfiguration
    {
        public AnalyticsProvider EventTrackingProvider { get; set; }

        public AnalyticsProvider CrashReportingProvider { get; set; }
    }

    #endregion

    #region APIConfig

    /// <summary>
    /// Holds server addresses and endpoint strings exactly as written in the file; any entry absent
    /// from the XML is null.
    /// </summary>
    public class APIConfig
    {
        public string AppServer { get; set; }

        public string AuthServer { get; set; }
        public string ProfileServer { get; set; }
        public string OrderServer { get; set; }
        public string ConfigServer { get; set; }
        public string GooglePlacesServer { get; set; }
        public string GameServer { get; set; }
        public string Login { get; set; }
        public string Logout { get; set; }
        public string ForgottenPassword { get; set; }
        public string Register { get; set; }
        public string Join { get; set; }
        public string RegisterAndJoin { get; set; }
        public string RefreshToken { get; set; }
        public string Profile { get; set; }
        public string PhoneValidate { get; set; }
        public string CardDetails { get; set; }
        public string CardBalance { get; set; }
        public string CardSummary { get; set; }
        public string CardBalanceWithExpirySummary { get; set; }
        public string Vouchers { get; set; }
        public string Transactions { get; set; }
        public string ChangePassword { get; set; }
        public string OAuthSignatureMethod { get; set; }
        /// <summary>
        /// Nested element carrying OAuth key material, with byte forms exposed by
        /// OAuthKeyConfiguration.
        /// </summary>
        public OAuthKeyConfiguration OAuth { get; set; }
        /// <summary>
        /// Same EncryptionKeyConfiguration type that FileReader builds when it decrypts an
        /// encrypted config resource.
        /// </summary>
        public EncryptionKeyConfiguration Encryption { get; set; }
        public string ContentType { get; set; }
        public string DateTimeSearchFormat { get; set; }
        public string DateTimeFormat { get; set; }
        /// <summary>
        /// A count of hours; 0 when missing from the file.
        /// </summary>
        public int RefreshTokenIntervalInHours { get; set; }
        public string ResetPassword { get; set; }
        public string eGiftMetadata { get; set; }
        public string UnSubscribe { get; set; }
        public string PeltebexOrderLocations { get; set; }
        public string LocationStatus { get; set; }
        public string PeltebexOrderLocationsMenu { get; set; }
        public string DeviceRegistration { get; set; }

        public string FavouriteOrders { get; set; }
        public string TransferToken { get; set; }
        public string RecentOrders { get; set; }
        public string CreateOrder { get; set; }
        public string ConfirmOrder { get; set; }
        public string CompleteOrder { get; set; }
        public string CancelOrder { get; set; }
        public string WalletCards { get; set; }
        public string RemoveWalletCard { get; set; }
        public string AddFavouriteOrder { get; set; }
        public string AddWalletCard { get; set; }
        public string DefaultWalletCard { get; set; }
        public string AppSettings { get; set; }
        public string CardLostOrStolen { get; set; }
        public string MergeCard { get; set; }
        public string ValidateTopupOrder { get; set; }
        public string TopupOrder { get; set; }
        public string LocationByGeoSearch { get; set; }
        public string LocationByVoucher { get; set; }
        public string MenuFavourites { get; set; }
        public string PeltebexCountryMenu { get; set; }
        public string LocationAvailableTimes { get; set; }
        public string LocationMenu { get; set; }
        public string ResendReceipt { get; set; }
        public string AddMenuFavourites { get; set; }
        public string RemoveMenuFavourites { get; set; }
        public string SelectOrder { get; set; }
        public string TransactionCode { get; set; }
        public string OrderStatus { get; set; }
        public string OrderCombos { get; set; }
        public string OrderComboChoices { get; set; }
        public string DeleteAccount { get; set; }
        public string ValidateOrderV2 { get; set; }
        public string GoogleAddressSearch { get; set; }
        public string GoogleAddressDetails { get; set; }

        public string SearchTokens { get; set; }
        public string ClaimTokenByCode { get; set; }
        public string ClaimTokenById { get; set; }
        public string PlayGameByToken { get; set; }
        public string CompleteGameByToken { get; set; }
        public string PlayGame { get; set; }
        public string GetAvailableTokens { get; set; }
    }

    #endregion

    #region OAuthKeyConfiguration

    /// <summary>
    /// Key and secret arrive as public fields, which XmlSerializer reads like properties. The byte
    /// forms are computed on demand and cached in private fields that the serializer skips.
    /// </summary>
    public class OAuthKeyConfiguration
    {
        public string KeyCode;
        public string Key;
        public string Secret;

        private byte[] m_SecretAsBytes = null;
        private byte[] m_KeyAsBytes = null;

        /// <summary>
        /// Encodes Key as UTF-8 on first use and returns the same cached array afterwards, e.g. Key
        /// "ab" yields bytes 0x61 0x62. A null or empty Key gives null and caches nothing, so a Key
        /// set later is still picked up. Once cached, later changes to Key are not reflected.
        /// </summary>
        [XmlIgnore]
        public byte[] KeyAsBytes
        {
            get
            {
                byte[] returnValue = null;

                if (m_KeyAsBytes != null)
                {
                    returnValue = m_KeyAsBytes;
                }
                else if (!string.IsNullOrEmpty(this.Key))
                {
                    m_KeyAsBytes = Encoding.UTF8.GetBytes(this.Key);
                    returnValue = m_KeyAsBytes;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Same caching rule as KeyAsBytes, applied to Secret.
        /// </summary>
        [XmlIgnore]
        public byte[] SecretAsBytes
        {
            get
            {
                byte[] returnValue = null;

                if (m_SecretAsBytes != null)
                {
                    returnValue = m_SecretAsBytes;
                }
                else if (!string.IsNullOrEmpty(this.Secret))
                {
                    m_SecretAsBytes = Encoding.UTF8.GetBytes(this.Secret);
                    returnValue = m_SecretAsBytes;
                }

                return returnValue;
            }
        }
    }

    #endregion

    #region Gender

    public class Gender
    {
        public string ResourceKey { get; set; }
        public string KeyCode { get; set; }
    }

    #endregion

    #region Country

    /// <summary>
    /// IDD is read as an integer, so text that is not a whole number makes the whole load throw.
    /// </summary>
    public class Country
    {
        public string Name { get; set; }
        public string CountryCode { get; set; }
        public int IDD { get; set; }
        public bool IsDefault { get; set; }
    }

    #endregion

    #region AddressField

    /// <summary>
    /// Available and Required are independent flags; each is false when absent.
    /// </summary>
    public class AddressField
    {
        public string Name { get; set; }
        public bool Available { get; set; }
        public bool Required { get; set; }
    }

    #endregion

    #region State

    public class State
    {
        public string Name { get; set; }
    }

    #endregion

    #region DomainName

    public class DomainName
    {
        public string Name { get; set; }
        public string Fqdn { get; set; }
    }

    #endregion

    #region ExternalLink

    public class ExternalLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    #endregion

    #region WebViewUrl

    /// <summary>
    /// Items in WebViewUrls are read from WebViewUrl elements, with the Name and Url members
    /// inherited from ExternalLink.
    /// </summary>
    public class WebViewUrl : ExternalLink
    {
        // This class has been left free to enable future extention
    }

    #endregion

    #region HandOffUrl

    /// <summary>
    /// Items in HandOffUrls are read from HandOffUrl elements in the same way.
    /// </summary>
    public class HandOffUrl : ExternalLink
    {
        // This class has been left free to enable future extention
    }

    #endregion

    #region CacheConfiguration

    /// <summary>
    /// An item is null when its element is absent, and then its defaults do not apply.
    /// </summary>
    public class CacheConfiguration
    {
        public CacheConfigurationItem Menu { get; set; }
        public CacheConfigurationItem AppSettings { get; set; }
        public CacheConfigurationItem Locations { get; set; }
    }

    #endregion

    #region CacheConfigurationItem

    /// <summary>
    /// Initializers run when XmlSerializer constructs the item, so elements left out of the file
    /// keep these values: recheck after 60 minutes and expire after 7 days.
    /// </summary>
    public class CacheConfigurationItem
    {
        public PeriodTypes RecheckPeriodType { get; set; } = PeriodTypes.Minutes;
        public int RecheckAfterValue { get; set; } = 60;
        public PeriodTypes ExpiryPeriodType { get; set; } = PeriodTypes.Days;
        public int ExpiresAfterValue { get; set; } = 7;
    }

    #endregion

    #region LocaleConfiguration
    /// <summary>
    /// DefaultLocale is deserialized as its own object, not as a reference into SupportedLocales.
    /// </summary>
    public class LocaleConfiguration
    {
        public Locale DefaultLocale { get; set; }
        public List<Locale> SupportedLocales { get; set; }
    }

    #endregion

    #region Locale
    public class Locale
    {
        public string Code { get; set; }
        public string DisplayValue { get; set; }
    }

    #endregion
}
