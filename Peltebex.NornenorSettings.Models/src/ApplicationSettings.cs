/*
 * Defines a tree of plain data-contract classes rooted at ApplicationSettings: feature flags,
 * version rules, loyalty limits, ordering schedules, layouts, promotion banners, support contacts
 * and a compression flag. Apart from RemoteOrderScheduleInterval.ToString, the classes hold no
 * logic; they only nest. Each class carries DataContract, so only members marked DataMember take
 * part in serialization, under both DataContractSerializer and Json.NET. Enum-typed members get
 * their JSON form from the converters declared on the enums themselves.
 */
namespace Peltebex.NornenorSettings.Models
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [Serializable, DataContract]
    public class ApplicationSettings
    {
        /// <summary>
        /// Per-module on/off flags, kept apart from the detail sections such as Loyalty,
        /// RemoteOrder and Game; nothing in these classes links a flag to its section, so each is
        /// set and read on its own.
        /// </summary>
        [DataMember] public ModuleSettings Modules { get; set; }
        [DataMember] public VersionCompatibility VersionCompatibility { get; set; }
        [DataMember] public LoyaltySettings Loyalty { get; set; }
        [DataMember] public RemoteOrderSettings RemoteOrder { get; set; }
        [DataMember] public GameSettings Game { get; set; }
        [DataMember] public SupportSettings Support { get; set; }
        [DataMember] public PerformanceSettings Performance { get; set; }
    }

    [Serializable, DataContract]
    public class ModuleSettings
    {
        [DataMember] public bool GiftEnabled { get; set; }
        [DataMember] public bool RewardEnabled { get; set; }
        [DataMember] public bool RemoteOrderEnabled { get; set; }
        [DataMember] public bool VoucherEnabled { get; set; }
        [DataMember] public bool ComboEnabled { get; set; }
        [DataMember] public bool MerchandiseEnabled { get; set; }
        [DataMember] public bool DeliveryEnabled { get; set; }
        [DataMember] public bool GameEnabled { get; set; }
        [DataMember] public bool CateringEnabled { get; set; }
    }

    [Serializable, DataContract]
    public class VersionCompatibility
    {
        /// <summary>
        /// Both bounds are ApplicationVersion objects; when ApplicationVersionConverter handles
        /// them, an empty, unparsable or non-string JSON value reads as null, so either may be null
        /// here.
        /// </summary>
        [DataMember] public ApplicationVersion CurrentVersion { get; set; }
        [DataMember] public ApplicationVersion MinimumVersion { get; set; }
        [DataMember] public bool ForceUpgrade { get; set; }
        [DataMember] public string AppStoreUrl { get; set; }
    }

    [Serializable, DataContract]
    public class LoyaltySettings
    {
        [DataMember] public GiftSettings Gift { get; set; }
        [DataMember] public RewardSettings Reward { get; set; }
    }

    [Serializable, DataContract]
    public class GiftSettings
    {
        /// <summary>
        /// The four amount bounds are plain decimals with no check between them, so whether each
        /// Min stays at or below its Max rests on the payload alone.
        /// </summary>
        [DataMember] public decimal MinAmountPerCard { get; set; }
        [DataMember] public decimal MaxAmountPerCard { get; set; }
        [DataMember] public decimal MinAmountPerTopup { get; set; }
        [DataMember] public decimal MaxAmountPerTopup { get; set; }
        /// <summary>
        /// Gift and Reward each carry their own Currency and ExpiryPeriodInMonths, so the two
        /// sections may differ; nothing here keeps them equal.
        /// </summary>
        [DataMember] public string Currency { get; set; }
        [DataMember] public int ExpiryPeriodInMonths { get; set; }
        /// <summary>
        /// Ordinary and corporate cards share the EnterpriseMetaDataCard shape; with no
        /// initializer, a list absent from the payload stays null rather than empty.
        /// </summary>
        [DataMember] public List<EnterpriseMetaDataCard> GiftCards { get; set; }
        [DataMember] public List<EnterpriseMetaDataCard> CorporateGiftCards { get; set; }
    }

    [Serializable, DataContract]
    public class EnterpriseMetaDataCard
    {
        [DataMember] public string CardTemplate { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public string ImageURL { get; set; }
        [DataMember] public int MaximumQuantityPerOrder { get; set; }
    }

    [Serializable, DataContract]
    public class RewardSettings
    {
        [DataMember] public string Currency { get; set; }
        [DataMember] public int ExpiryPeriodInMonths { get; set; }
        [DataMember] public decimal RedemptionThreshold { get; set; }
    }

    [Serializable, DataContract]
    public class RemoteOrderSettings
    {
        [DataMember] public RemoteOrderScheduleSettings OrderAhead { get; set; }
        /// <summary>
        /// Both unit enums travel as names through StringEnumConverter; EnergyUnits also accepts
        /// alias names such as KJ or KCal, which map to the same two values.
        /// </summary>
        [DataMember] public DistanceUnits LocationDistanceUnits { get; set; }
        [DataMember] public EnergyUnits NutritionEnergyUnits { get; set; }
        [DataMember] public PresentationSettings Presentation { get; set; }
        /// <summary>
        /// Meal-time banners and general banners use the same PromotionBannerSettings shape but are
        /// kept in separate lists.
        /// </summary>
        [DataMember] public List<PromotionBannerSettings> MealTimeBanners { get; set; }
        [DataMember] public List<PromotionBannerSettings> PromotionBanners { get; set; }
        [DataMember] public DeliverySettings Delivery { get; set; }
    }

    [Serializable, DataContract]
    public class DeliverySettings
    {
        [DataMember] public decimal MaximumRadius { get; set; }
        [DataMember] public decimal MinimumOrderValue { get; set; }
        /// <summary>
        /// Lead times pair a count with a unit, e.g. Value 45 and Interval Minutes, which ToString
        /// renders as "45 Minutes".
        /// </summary>
        [DataMember] public RemoteOrderScheduleInterval MinimumEstimatedDeliveryLeadTime { get; set; }
        [DataMember] public RemoteOrderScheduleInterval MaximumEstimatedDeliveryLeadTime { get; set; }
    }

    [Serializable, DataContract]
    public class GameSettings
    {
        [DataMember] public bool IsActive { get; set; }
        /// <summary>
        /// Nullable, so an absent bound stays null instead of becoming a default date; IsActive is
        /// stored on its own and is not derived from this window.
        /// </summary>
        [DataMember] public DateTimeOffset? ActiveFrom { get; set; }
        [DataMember] public DateTimeOffset? ActiveTo { get; set; }
        [DataMember] public GameOrderQualificationSettings OrderQualification { get; set; }
    }

    [Serializable, DataContract]
    public class GameOrderQualificationSettings
    {
        /// <summary>
        /// Separate flags per ordering channel, with their own optional AvailableFrom/AvailableTo
        /// window beside the ActiveFrom/ActiveTo window of GameSettings.
        /// </summary>
        [DataMember] public bool App { get; set; }
        [DataMember] public bool Web { get; set; }
        [DataMember] public bool Restaurant { get; set; }
        [DataMember] public DateTimeOffset? AvailableFrom { get; set; }
        [DataMember] public DateTimeOffset? AvailableTo { get; set; }
    }

    [Serializable, DataContract]
    public class PresentationSettings
    {
        [DataMember] public ColorSettings DefaultColors { get; set; }
        [DataMember] public List<CategorySettings> Categories { get; set; }
        [DataMember] public List<LayoutSettings> Layouts { get; set; }
    }

    [Serializable, DataContract]
    public class LayoutSettings
    {
        [DataMember] public LayoutSizes Size { get; set; }
        [DataMember] public MealTimes MealTime { get; set; }
        [DataMember] public TimeSpan StartTime { get; set; }
        [DataMember] public TimeSpan EndTime { get; set; }
        [DataMember] public int SortOrder { get; set; }
        [DataMember] public List<TileLayoutSettings> Tiles { get; set; }
        /// <summary>
        /// The initializer gives a new instance an empty salutation; Json.NET, which runs the
        /// constructor, keeps it when the payload omits the field, but DataContractSerializer skips
        /// initializers, so the property can still be null there.
        /// </summary>
        [DataMember] public LayoutSalutation Salutation { get; set; } = new LayoutSalutation();
    }

    [Serializable, DataContract]
    public class LayoutSalutation
    {
        [DataMember] public string Authenticated { get; set; }
        [DataMember] public string Unauthenticated { get; set; }
    }

    [Serializable, DataContract]
    public class TileLayoutSettings
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public TileTypes TileType { get; set; }
        [DataMember] public int RowSpan { get; set; }
        [DataMember] public int ColumnSpan { get; set; }
        [DataMember] public int SortOrder { get; set; }
    }

    [Serializable, DataContract]
    public class CategorySettings
    {
        [DataMember] public string Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public CategoryTypes CategoryType { get; set; }
        [DataMember] public string Type { get; set; }
        [DataMember] public string ModifierGroupId { get; set; }
        [DataMember] public bool OverrideCategoryName { get; set; }
        [DataMember] public string ImageUrl { get; set; }
        [DataMember] public bool IsDefault { get; set; }
        [DataMember] public bool IsVisible { get; set; }
        [DataMember] public CategoryPresentationSettings Presentation { get; set; }
        [DataMember] public List<PromotionBannerSettings> PromotionBanners { get; set; }
    }

    [Serializable, DataContract]
    public class ColorSettings
    {
        [DataMember] public int BackgroundColor { get; set; }
        [DataMember] public int ShadowColor { get; set; }
        [DataMember] public int TextColor { get; set; }
        [DataMember] public int AltTextColor { get; set; }
        [DataMember] public int PrimaryActionColor { get; set; }
        [DataMember] public int PrimaryActionTextColor { get; set; }
    }

    [Serializable, DataContract]
    public class CategoryPresentationSettings : ColorSettings
    {
    }

    [Serializable, DataContract]
    public class PromotionBannerSettings
    {
        /// <summary>
        /// Without DataMember, and with DataContract on the class, RSN is neither written nor read
        /// by the serializers, so it keeps its default until set in code.
        /// </summary>
        public Guid RSN { get; set; }
        /// <summary>
        /// SafeStringEnumConverter on PromotionTypes turns an unknown name into Advertisement
        /// instead of failing the whole read.
        /// </summary>
        [DataMember] public PromotionTypes PromotionType { get; set; }
        [DataMember] public string TitleText { get; set; }
        [DataMember] public string HeadingText { get; set; }
        [DataMember] public string SummaryText { get; set; }
        [DataMember] public string ItemId { get; set; }
        /// <summary>
        /// Unlike the game window, these bounds are not nullable, so a missing value reads as
        /// default(DateTimeOffset) rather than null.
        /// </summary>
        [DataMember] public DateTimeOffset ValidFrom { get; set; }
        [DataMember] public DateTimeOffset ValidTo { get; set; }
        [DataMember] public TimeSpan StartTime { get; set; }
        [DataMember] public TimeSpan EndTime { get; set; }
        [DataMember] public List<MealTimes> MealTimes { get; set; }
        [DataMember] public int SortOrder { get; set; }
        [DataMember] public PromotionBannerPresentationSettings Presentation { get; set; }
        [DataMember] public PromotionTargetTypes TargetType { get; set; }
        [DataMember] public string TargetUrl { get; set; }
        [DataMember] public bool TargetSupportsSso { get; set; }
        [DataMember] public string SsoTargetUrl { get; set; }
    }

    [Serializable, DataContract]
    public class PromotionBannerImage
    {
        [DataMember] public string ImageUrl { get; set; }
        [DataMember] public int Density { get; set; }
    }

    [Serializable, DataContract]
    public class PromotionBannerPresentationSettings : ColorSettings
    {
        /// <summary>
        /// A banner can carry several images, each tagged with an int Density, alongside the
        /// inherited colour values.
        /// </summary>
        [DataMember] public List<PromotionBannerImage> Images { get; set; }
    }

    [Serializable, DataContract]
    public class SupportSettings
    {
        [DataMember] public string ContactPhone { get; set; }
        [DataMember] public string ContactEmail { get; set; }
    }

    [Serializable, DataContract]
    public class RemoteOrderScheduleSettings
    {
        [DataMember] public RemoteOrderSchedule Catering { get; set; }
        [DataMember] public RemoteOrderSchedule Individual { get; set; }
    }

    [Serializable, DataContract]
    public class RemoteOrderSchedule
    {
        [DataMember] public RemoteOrderScheduleInterval MinimumLeadTime { get; set; }
        [DataMember] public RemoteOrderScheduleInterval MaximumOrderAheadTime { get; set; }
        [DataMember] public int MaximumSameDayItemLimit { get; set; }
    }

    [Serializable, DataContract]
    public class RemoteOrderScheduleInterval
    {
        /// <summary>
        /// Value counts units of Interval, so 2 with Days means two days; the class does no
        /// conversion between units.
        /// </summary>
        [DataMember] public int Value { get; set; }
        [DataMember] public RemoteOrderInterval Interval { get; set; }

        /// <summary>
        /// Formats as count then unit name, e.g. 30 and Minutes give "30 Minutes"; for a value with
        /// alias names, such as Minutes and Minute, which name Enum.ToString picks is not fixed.
        /// </summary>
        public override string ToString() => $"{Value} {Interval}";
    }

    [Serializable, DataContract]
    public class PerformanceSettings
    {
        [DataMember] public bool GzipCompressionEnabled { get; set; }
    }
}
