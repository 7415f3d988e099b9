/*
 * Builds the page templates that put a navigation bar above the page content. The green-back
 * loader builds a StackLayout holding a styled NavigationBar and then a ContentPresenter; the
 * purple loader returns whatever the owning dictionary's CreateNavigationBarPageContent builds.
 * Both loaders dereference root, so it must be set before LoadDataTemplate runs.
 */
using Simplicity.UI.XF;
using Xamarin.Forms;

namespace PriroTix.UI.ResourceDictionaries {

	public partial class ControlTemplates : ResourceDictionary {

		private sealed partial class NavigationBarGreenBackTemplateLoader {
			internal object[] parentValues;
			internal ControlTemplates root;

			internal object LoadDataTemplate() {
				var layout = new StackLayout();
				layout.Spacing = 0d;

				var navigationBar = new NavigationBar();
				navigationBar.BackgroundColor = (Color)FindResource("PeltebexGreen400");
				navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftWhite"));
				// On iOS the back action shows the text "Back" next to the chevron; other
				// platforms show only the image.
				navigationBar.LeftActionLabelText = Device.RuntimePlatform == Device.iOS ? "Back" : "";
				navigationBar.LeftActionColor = (Color)FindResource("White");
				navigationBar.LeftActionTapped += root.NavigationBar_LeftActionTapped;
				navigationBar.LeftActionFontFamily = (string)FindResource("PeltebexSixInch");
				navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
				navigationBar.TitleFontFamily = (string)FindResource("PeltebexFootLong");
				navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
				// TemplateBinding reads Title from the page the template is applied to, so each
				// page shows its own title.
				navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
				layout.Children.Add(navigationBar);

				var contentPresenter = new ContentPresenter();
				// The presenter takes the height left below the bar.
				contentPresenter.VerticalOptions = LayoutOptions.FillAndExpand;
				layout.Children.Add(contentPresenter);

				return layout;
			}

			/// <summary>
			/// Looks in the owning dictionary first and falls back to application-wide resources,
			/// including when root is null.
			/// </summary>
			private object FindResource(string key) {
				if (root != null && root.TryGetValue(key, out var value))
					return value;
				return Application.Current.Resources[key];
			}
		}

		private sealed partial class NavigationBarPurpleBackTabMenuTemplateLoader {
			internal object[] parentValues;
			internal ControlTemplates root;

			public NavigationBarPurpleBackTabMenuTemplateLoader() {
			}

			internal object LoadDataTemplate() => root.CreateNavigationBarPageContent();
		}
	}
}
