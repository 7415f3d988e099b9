// Stand-in for the Android head's INavigationBarHelper: the height of the phone's system
// navigation bar (the back/home/recent buttons).
using Simplicity.UI.XF.IDependencies;

namespace PhoneHost.Services
{
	/// <summary>The system navigation bar of the phone stand-in.</summary>
	public class NavigationBarHelper : INavigationBarHelper
	{
		#region Fields

		/// <summary>Android's navigation bar height on a phone, in dp.</summary>
		public const double HeightInDP = 48;

		#endregion

		#region Methods

		/// <summary>The bar's height in dp.</summary>
		public double GetHeightInDP()
		{
			return HeightInDP;
		}

		#endregion
	}
}
