/*
 * Builds a page control template that stacks a purple navigation bar, the templated page's content
 * and a menu tab bar from top to bottom. The bar's colour and fonts are looked up first in this
 * dictionary, then in the application's resources.
 */
using PriroTix.AppResources;
using Peltebex.NornenorSettings.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Simplicity.UI.XF; 
using Xamarin.Essentials;
using PriroTix.UI.Views;
using PriroTix.UI.Assets;
using Peltebex.Order.Models;

namespace PriroTix.UI.ResourceDictionaries
{
    public partial class ControlTemplates : Xamarin.Forms.ResourceDictionary
	{
		/// <summary>
		/// Each read creates a new ControlTemplate, and the factory builds a fresh layout for every
		/// page that uses it.
		/// </summary>
		public ControlTemplate NavigationBarPageTemplate => new ControlTemplate(CreateNavigationBarPageContent);

		private object CreateNavigationBarPageContent()
		{
			var layout = new StackLayout();
			// Zero spacing keeps the bar, content and tab bar flush against each other.
			layout.SetValue(StackLayout.SpacingProperty, 0d);

			var navigationBar = new NavigationBar();
			navigationBar.BackgroundColor = GetStaticResource<Color>("OnionPurple");
			navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftWhite"));
			// iOS shows "Back" text, Android shows an empty label, and other platforms get null.
			navigationBar.LeftActionLabelText = Device.RuntimePlatform == Device.iOS
				? "Back"
				: Device.RuntimePlatform == Device.Android ? "" : null;
			navigationBar.SetValue(NavigationBar.LeftActionColorProperty, Color.White);
			navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
			navigationBar.LeftActionFontFamily = GetStaticResource<string>("PeltebexSixInch");
			navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.White);
			navigationBar.TitleFontFamily = GetStaticResource<string>("PeltebexFootLong");
			navigationBar.SetValue(NavigationBar.TitleFontSizeProperty, 17d);
			// The title follows the templated page's Title property.
			navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
			layout.Children.Add(navigationBar);

			var contentPresenter = new ContentPresenter();
			// The content fills the height left between the bar and the tab bar.
			contentPresenter.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
			layout.Children.Add(contentPresenter);

			layout.Children.Add(new MenuTabBar());

			return layout;
		}

		private T GetStaticResource<T>(string key)
		{
			if (TryGetValue(key, out var value) && value is T localValue)
				return localValue;

			if (Application.Current != null
				&& Application.Current.Resources.TryGetValue(key, out value)
				&& value is T applicationValue)
				return applicationValue;

			// A key that is missing, or holds a value of another type, yields default(T), e.g.
			// null for the font family strings.
			return default(T);
		}
	}
}
