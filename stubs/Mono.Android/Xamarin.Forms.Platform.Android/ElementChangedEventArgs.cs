// Stand-in for Xamarin.Forms.Platform.Android.ElementChangedEventArgs<TElement>
// (Xamarin.Forms.Platform.Android): the element a renderer had and the one it has now.
using System;

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			this.OldElement = oldElement;
			this.NewElement = newElement;
		}

		public TElement NewElement { get; private set; }

		public TElement OldElement { get; private set; }
	}
}
