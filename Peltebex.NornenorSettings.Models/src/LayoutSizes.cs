/*
 * Layout sizes whose JSON names come from EnumMember values, so StringEnumConverter reads and
 * writes "XS" for ExtraSmall rather than the member name.
 */
namespace Peltebex.NornenorSettings.Models
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LayoutSizes
    {
        [EnumMember(Value = "XXS")] ExtraExtraSmall = 0,
        [EnumMember(Value = "XS")] ExtraSmall = 1,
        [EnumMember(Value = "S")] Small = 2,
        [EnumMember(Value = "M")] Medium = 3,
        [EnumMember(Value = "L")] Large = 4,
        [EnumMember(Value = "XL")] ExtraLarge = 5
    }
}
