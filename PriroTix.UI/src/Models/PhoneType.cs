/*
 * Classifies a phone number as unknown, mobile or fixed line; Unknown is the default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriroTix.UI.Models
{
    public enum PhoneType
    {
        Unknown,
        Mobile,
        FixedLine,
    }
}
