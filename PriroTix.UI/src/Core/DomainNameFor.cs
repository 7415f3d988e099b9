/*
 * Names three domain choices; Nornenor comes first, so it is the default value.
 */
namespace PriroTix.UI.Core
{
    public enum DomainNameFor
    {
        Nornenor,
        NornenorSite,
        Peltebex
    }
}
