/*
 * Builds two navigation-bar control templates in code and resolves named static resources for
 * them. Each loader stacks a NavigationBar above a ContentPresenter. Taps on the bar go to
 * handlers on the owning ControlTemplates. FindStaticResource looks up colors and fonts first in
 * the loader's parentValues and then in the application resources. Both loaders need parentValues
 * and root assigned before LoadDataTemplate is called.
 */
using System.Collections.Generic;
using Simplicity.UI.XF;
using Simplicity.UI.XF.ResourceDictionaries;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PriroTix.UI.ResourceDictionaries {
    public partial class ControlTemplates : ResourceDictionary {
        /// <summary>
        /// Parents are checked in array order and the first match wins; if no parent has the key,
        /// or parentValues is null, the application dictionary is tried, and a key found nowhere
        /// throws KeyNotFoundException. For example, "Grey40" found in the second parent is
        /// returned without consulting the application.
        /// </summary>
        static object FindStaticResource(object[] parentValues, string key) {
            if (parentValues != null) {
                foreach (var parent in parentValues) {
                    ResourceDictionary resources = parent as ResourceDictionary;
                    // A parent that is not itself a dictionary is searched through its Resources
                    // (Xamarin.Forms keeps the "already created" check internal).
                    if (resources == null && parent is VisualElement provider)
                        resources = provider.Resources;
                    // A parent that is neither a dictionary nor a VisualElement leaves resources
                    // null and is skipped.
                    if (resources != null && resources.TryGetValue(key, out var value))
                        return value;
                }
            }

            var applicationResources = Application.Current?.Resources;
            if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                return applicationValue;

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private sealed partial class NavigationBarWhiteBackLeftCloseRightTemplateLoader {
            /// <summary>
            /// Searched by FindStaticResource in array order, so earlier entries override later
            /// ones for the same key.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Supplies the tap handlers; if it is null, subscribing at LeftActionTapped throws
            /// NullReferenceException.
            /// </summary>
            internal ControlTemplates root;

            internal object LoadDataTemplate() {
                // Zero spacing keeps the bar, divider and content flush against each other.
                var mainStackLayout = new StackLayout() { Spacing = 0 };

                var navigationBar = new NavigationBar() {
                    BackgroundColor = Color.White,
                    LeftActionImageSource = (ImageSource)ImageSource.FromFile("ChevronLeftGreen"),
                    LeftActionLabelText = Device.RuntimePlatform == Device.iOS
                        ? "Back"
                        : Device.RuntimePlatform == Device.Android ? "" : null,
                    LeftActionColor = (Color)FindStaticResource(parentValues, "PeltebexGreen400"),
                    TitleFontFamily = (string)FindStaticResource(parentValues, "PeltebexFootLong"),
                    TitleFontSize = 17,
                    TitleTextColor = Color.Black,
                    RightActionImageSource = (ImageSource)ImageSource.FromFile("CloseGreen")
                };
                // TemplateBinding ties the bar title to the templated control's Title, so it
                // updates when that changes.
                navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
                navigationBar.LeftActionTapped += root.NavigationBar_LeftActionTapped;
                navigationBar.RightActionTapped += root.NavigationBar_RightActionTapped;
                mainStackLayout.Children.Add(navigationBar);

                // A 0.6-unit-high line spanning the full width separates the bar from the content.
                var boxView = new BoxView() {
                    Color = (Color)FindStaticResource(parentValues, "Grey40"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 0.6
                };
                mainStackLayout.Children.Add(boxView);

                // The templated content appears here, and FillAndExpand gives it the remaining
                // height.
                var contentPresenter = new ContentPresenter() { VerticalOptions = LayoutOptions.FillAndExpand };
                mainStackLayout.Children.Add(contentPresenter);

                return mainStackLayout;
            }
        }

        /// <summary>
        /// Same layout as the white variant, but with a green background, a white title and no
        /// divider line.
        /// </summary>
        private sealed class NavigationBarGreenCloseNoLineTemplateLoader {
            internal object[] parentValues;
            internal ControlTemplates root;

            internal object LoadDataTemplate() {
                var mainStackLayout = new StackLayout() { Spacing = 0 };

                var navigationBar = new NavigationBar() {
                    BackgroundColor = (Color)FindStaticResource(parentValues, "PeltebexGreen400"),
                    LeftActionImageSource = (ImageSource)ImageSource.FromFile("Close"),
                    TitleFontFamily = (string)FindStaticResource(parentValues, "PeltebexFootLong"),
                    TitleFontSize = 17,
                    TitleTextColor = Color.White,
                    RightActionImageSource = (ImageSource)ImageSource.FromFile("")
                };
                navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
                // Only the left tap is wired here, so tapping the right action calls no handler.
                navigationBar.LeftActionTapped += root.NavigationBar_LeftActionTapped;
                mainStackLayout.Children.Add(navigationBar);

                var contentPresenter = new ContentPresenter() { VerticalOptions = LayoutOptions.FillAndExpand };
                mainStackLayout.Children.Add(contentPresenter);

                return mainStackLayout;
            }
        }
    }
}
