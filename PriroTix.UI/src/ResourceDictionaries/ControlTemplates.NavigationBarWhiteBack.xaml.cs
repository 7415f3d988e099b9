/*
 * Builds the visual tree for a page template: a vertical stack holding a white navigation bar, a
 * thin grey divider and a content presenter that fills the remaining space. Colours and fonts are
 * looked up first in this dictionary and then in the application's resources. The bar's title
 * follows the templated page's Title.
 */
using Simplicity.UI.XF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriroTix.UI.ResourceDictionaries

{
  public partial class ControlTemplates : ResourceDictionary
  {
    private View CreateNavigationPageContent()
    {
      // Zero spacing keeps the divider flush against both the bar and the content.
      var layout = new StackLayout
      {
        Spacing = 0
      };

      var navigationBar = new NavigationBar
      {
        BackgroundColor = Color.White
      };
      navigationBar.SetValue(NavigationBar.LeftActionImageSourceProperty, ImageSource.FromFile("ChevronLeftGreen"));
      // iOS shows "Back", Android an empty label, and any other platform gets null.
      navigationBar.LeftActionLabelText = GetBackLabelText();
      // Unboxing null to Color throws, so "PeltebexGreen400" must resolve in one of the two
      // dictionaries. The string font casts below tolerate a missing key.
      navigationBar.LeftActionColor = (Color)GetTemplateResource("PeltebexGreen400");
      navigationBar.LeftActionTapped += NavigationBar_LeftActionTapped;
      navigationBar.LeftActionFontFamily = (string)GetTemplateResource("PeltebexSixInch");
      navigationBar.SetValue(NavigationBar.TitleTextColorProperty, Color.Black);
      navigationBar.TitleFontFamily = (string)GetTemplateResource("PeltebexFootLong");
      // TemplateBinding resolves against the templated parent, so each page using this template
      // shows its own Title.
      navigationBar.SetBinding(NavigationBar.TitleTextProperty, new TemplateBinding("Title"));
      layout.Children.Add(navigationBar);

      var divider = new BoxView
      {
        Color = (Color)GetTemplateResource("Grey40"),
        HorizontalOptions = LayoutOptions.FillAndExpand,
        HeightRequest = 0.6
      };
      layout.Children.Add(divider);

      // FillAndExpand gives the page content all the height left below the bar and the 0.6
      // divider.
      var contentPresenter = new ContentPresenter
      {
        VerticalOptions = LayoutOptions.FillAndExpand
      };
      layout.Children.Add(contentPresenter);

      return layout;
    }

    private static string GetBackLabelText()
    {
      switch (Device.RuntimePlatform)
      {
        case Device.iOS:
          return "Back";
        case Device.Android:
          return "";
        default:
          return null;
      }
    }

    /// <summary>
    /// Keys in this dictionary win over application keys of the same name, and a key found in
    /// neither yields null.
    /// </summary>
    private object GetTemplateResource(string key)
    {
      if (TryGetValue(key, out var value))
        return value;
      if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        return value;
      return null;
    }
  }
}
