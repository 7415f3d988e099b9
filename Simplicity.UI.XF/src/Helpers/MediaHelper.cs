using Xamarin.Forms;

namespace Simplicity.UI.XF.Helpers
{
    /// <summary>
    /// Media helpers.
    /// </summary>
    public static class MediaHelper
    {
        /// <summary>
        /// Name of the assembly holding the app's embedded media: the assembly of the running
        /// <see cref="Application"/>, whose name is also its resources' root namespace.
        /// </summary>
        public static string GetResourcesAssemblyName()
        {
            return Application.Current?.GetType().Assembly.GetName().Name;
        }
    }
}
