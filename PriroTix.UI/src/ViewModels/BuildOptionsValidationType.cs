/*
 * Names how many build options may or must be chosen compared with a maximum.
 */
namespace PriroTix.UI.ViewModels
{
    public enum BuildOptionsValidationType
    {
        RequiredOnlyOne,
        RequiredAtLeastOne,
        NotRequired,
        IsEqualToMaximumAllowed,
        MoreThanMaximumAllowed
    }
}
