// Stand-in for the Android host: Xamarin.Forms.Platform.Android's ResourcesProvider, the system
// styles (Device.Styles) an Android phone's theme gives the app.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
	/// <summary>The system resources: one Label style for each Device.Styles key, sized as Android's text appearances.</summary>
	internal sealed class PhoneSystemResources : ISystemResourcesProvider
	{
		#region Methods

		/// <inheritdoc/>
		public IResourceDictionary GetSystemResources()
		{
			ResourceDictionary resources = new ResourceDictionary();
			resources[Device.Styles.TitleStyleKey] = LabelStyle(22);
			resources[Device.Styles.SubtitleStyleKey] = LabelStyle(18);
			resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
			resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
			resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
			resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
			return resources;
		}

		/// <summary>A Label style of the given font size.</summary>
		private static Style LabelStyle(double fontSize)
		{
			Style style = new Style(typeof(Label));
			style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
			return style;
		}

		#endregion
	}
}
