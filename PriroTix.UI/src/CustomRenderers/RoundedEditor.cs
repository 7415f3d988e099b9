/*
 * Adds no members to Simplicity.UI.XF.Editor; it only provides a separate type.
 */
namespace PriroTix.UI.CustomRenderers
{
    public class RoundedEditor : Simplicity.UI.XF.Editor
    {
    }
}
