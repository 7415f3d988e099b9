using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// What a MenuImage is for.
    /// Read by name through SafeStringEnumConverter; an unlisted name reads as the zero member.
    /// </summary>
    [JsonConverter(typeof(SafeStringEnumConverter<MediaType>))]
    public enum MediaType
    {
        Unknown = 0,
        Default = 1,
        None = 2,
        Thumbnail = 3,
        SquarePreview = 4,
        OptionsBackground = 5,
        OptionsBackgroundPreview = 6,
        CategoryMainBackground = 7,
        ThumbnailTile_1x1 = 8,
        ThumbnailTile_1x2 = 9,
        ThumbnailTile_2x1 = 10,
        WebCarouselImage6Inch = 11,
        WebCarouselImageClassic = 12,
        WebCarouselImageFootlong = 13,
        WebCarouselImageRetro = 14
    }
}
