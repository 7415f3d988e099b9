/*
 * Builds the side-group header template: each header shows the group name as a white label in a
 * rounded green frame. Styles and colors come from GetStaticResource, which checks the page's
 * resources before the application's.
 */
using Xamarin.Forms;

using PriroTix.UI.ViewModels;

namespace PriroTix.UI.Views
{
	public partial class OrderCategoryPage : BasePage
	{
		private DataTemplate CreateSideGroupHeaderTemplate()
		{
			// The factory runs for every header created, so no two headers share views.
			return new DataTemplate(() =>
			{
				var groupNameLabel = new Simplicity.UI.XF.Label
				{
					TextColor = Color.White,
					Style = (Style)GetStaticResource("XSHeading3")
				};
				groupNameLabel.SetBinding(Simplicity.UI.XF.Label.TextProperty, nameof(SideGroup.GroupName));

				var groupFrame = new Simplicity.UI.XF.Frame
				{
					HasShadow = false,
					Padding = new Thickness(16),
					BackgroundColor = (Color)GetStaticResource("PeltebexGreen"),
					CornerRadius = 8f,
					Margin = new Thickness(16),
					Content = groupNameLabel
				};

				var headerLayout = new StackLayout
				{
					Padding = new Thickness(0),
					Spacing = 0
				};
				headerLayout.Children.Add(groupFrame);

				return headerLayout;
			});
		}

		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			// Fallback used when the page has no resources or lacks this key.
			return Application.Current.Resources[key];
		}
	}
}
