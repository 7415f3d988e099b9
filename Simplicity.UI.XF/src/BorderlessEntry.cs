/*
 * Declares an Entry subclass that adds nothing of its own; its constructor is empty.
 */
using Xamarin.Forms;

namespace Simplicity.UI.XF
{
	public class BorderlessEntry : Entry
	{
		public BorderlessEntry()
		{

		}
	}
}
