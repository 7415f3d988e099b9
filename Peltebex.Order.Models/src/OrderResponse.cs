/*
 * Serializable favourite-order models: a named favourite request, a priced favourite with display
 * fields, a named profile request, and item and option types that carry an availability flag. The
 * favourite item decides whether its build type needs bread from BuildType, which falls back to
 * Unknown for ids that cannot be parsed.
 */
using System;
using System.Runtime.Serialization;

using Simplicity;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class FavoriteOrder : OrderRequestData
    {
        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// Built on the favourite item and option types, so their availability flags are serialized
    /// with the priced favourite.
    /// </summary>
    [Serializable]
    [DataContract]
    public class PricedFavoriteOrder : PricedOrderRequestData<FavoriteOrderItem, FavoriteOrderOption>
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string Size { get; set; }

        [DataMember]
        public decimal Energy { get; set; }

        [DataMember]
        public string ImageUrl { get; set; }
    }

    [Serializable]
    [DataContract]
    public class FavoriteOrderRequestData : ProfileBase
    {
        [DataMember]
        public string Name { get; set; }
    }

    [Serializable]
    [DataContract]
    public class FavoriteOrderItem : OrderItem<FavoriteOrderOption, FavoriteOrderItem>
    {
        /// <summary>
        /// Serialized with the item; RequiresBread does not read it.
        /// </summary>
        [DataMember]
        public bool IsAvailable { get; set; }

        /// <summary>
        /// Only the ten listed build types return true; Unknown and every other type return false.
        /// </summary>
        public bool RequiresBread()
        {
            bool requiresBread = false;

            switch (BuildType)
            {
                // Build types requiring bread
                case BuildType.Sub6Inch:
                case BuildType.SubFootlong:
                case BuildType.Wrap:
                case BuildType.MiniSub4Inch:
                case BuildType.Sub6InchWithEgg:
                case BuildType.Sub6InchWithEggWhite:
                case BuildType.SubFootlongWithEgg:
                case BuildType.LargeWrap:
                case BuildType.RegularWrap:
                case BuildType.BreakfastWrap:
                    requiresBread = true;
                    break;
            }

            return requiresBread;
        }
    }

    [Serializable]
    [DataContract]
    public class FavoriteOrderOption : OrderOption
    {
        [DataMember]
        public bool IsAvailable { get; set; }
    }
}
