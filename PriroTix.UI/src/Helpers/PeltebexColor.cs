/*
 * Exposes the app's named palette colours as static properties. Each getter looks its key up
 * through ResourceHelper.GetResource on every access and casts the result to Color. Values
 * therefore reflect whatever the current application resources hold at the moment of the call. A
 * key absent from those resources throws from GetResource, and an entry that is not a Color throws
 * on the cast.
 */
using Xamarin.Forms;

namespace PriroTix.UI.Helpers
{
    /// <summary>
    /// Has no instance state; it is only a holder for static getters, so creating an instance gives
    /// access to nothing.
    /// </summary>
    public struct PeltebexColor
    {
        // Primary Colors
        public static Color PeltebexGreen => (Color)ResourceHelper.GetResource("PeltebexGreen");
        /// <summary>
        /// Each shade is a separate resource key, not derived from the base colour, so adding a
        /// shade needs a matching resource entry.
        /// </summary>
        public static Color PeltebexGreen400 => (Color)ResourceHelper.GetResource("PeltebexGreen400");
        public static Color PeltebexGreen500 => (Color)ResourceHelper.GetResource("PeltebexGreen500");
        public static Color PeltebexYellow => (Color)ResourceHelper.GetResource("PeltebexYellow");
        public static Color PeltebexYellow400 => (Color)ResourceHelper.GetResource("PeltebexYellow400");
        public static Color PeltebexYellow500 => (Color)ResourceHelper.GetResource("PeltebexYellow500");

        // Accent Colors
        public static Color WaterBlue => (Color)ResourceHelper.GetResource("WaterBlue");
        /// <summary>
        /// Accent keys are resolved lazily, so a missing entry only fails when a page reads this
        /// property.
        /// </summary>
        public static Color LettuceGreen => (Color)ResourceHelper.GetResource("LettuceGreen");
        public static Color SpinachGreen => (Color)ResourceHelper.GetResource("SpinachGreen");
        public static Color OnionPurple => (Color)ResourceHelper.GetResource("OnionPurple");
        public static Color CarrotOrange => (Color)ResourceHelper.GetResource("CarrotOrange");
        public static Color TomatoRed => (Color)ResourceHelper.GetResource("TomatoRed");

        //Grey Scale 
        public static Color Grey10 => (Color)ResourceHelper.GetResource("Grey10");
        /// <summary>
        /// The Grey keys run from Grey10 to Grey80 in steps of ten; a new step needs both a
        /// property here and a resource with the same key.
        /// </summary>
        public static Color Grey20 => (Color)ResourceHelper.GetResource("Grey20");
        public static Color Grey30 => (Color)ResourceHelper.GetResource("Grey30");
        public static Color Grey40 => (Color)ResourceHelper.GetResource("Grey40");
        public static Color Grey50 => (Color)ResourceHelper.GetResource("Grey50");
        public static Color Grey60 => (Color)ResourceHelper.GetResource("Grey60");
        public static Color Grey70 => (Color)ResourceHelper.GetResource("Grey70");
        public static Color Grey80 => (Color)ResourceHelper.GetResource("Grey80");

        // Background Colors
        public static Color AlertSuccessBackground => (Color)ResourceHelper.GetResource("AlertSuccessBackground");
        /// <summary>
        /// Background keys pair by name with the text keys below, for example AlertErrorBackground
        /// with AlertError.
        /// </summary>
        public static Color AlertErrorBackground => (Color)ResourceHelper.GetResource("AlertErrorBackground");
        public static Color AlertWarningBackground => (Color)ResourceHelper.GetResource("AlertWarningBackground");
        public static Color AlertInfoBackground => (Color)ResourceHelper.GetResource("AlertInfoBackground");

        // Text Colors
        public static Color AlertSuccess => (Color)ResourceHelper.GetResource("AlertSuccess");
        /// <summary>
        /// Text colours share the same lookup path, so they carry the same missing-key and cast
        /// failures as the other getters.
        /// </summary>
        public static Color AlertError => (Color)ResourceHelper.GetResource("AlertError");
        public static Color AlertWarning => (Color)ResourceHelper.GetResource("AlertWarning");
        public static Color AlertInfo => (Color)ResourceHelper.GetResource("AlertInfo");
    }
}
