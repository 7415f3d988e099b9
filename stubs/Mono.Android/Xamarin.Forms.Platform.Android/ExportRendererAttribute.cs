// Stand-in for Xamarin.Forms.ExportRendererAttribute (Xamarin.Forms.Platform.Android): names the
// renderer Xamarin.Forms' registrar uses for an element type on Android.
using System;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target)
			: base(handler, target)
		{
		}
	}
}
