/*
 * Adds no members to Simplicity.UI.XF.Entry; it only provides a separate type.
 */
namespace PriroTix.UI.CustomRenderers
{
    public class RoundedEntry : Simplicity.UI.XF.Entry
    {
    }
}
