// Stand-in for Xamarin.Forms.Platform.Android.VisualElementRenderer<TElement>
// (Xamarin.Forms.Platform.Android): holds the Xamarin.Forms element, reports a new element to
// OnElementChanged and each of its property changes to OnElementPropertyChanged. (The real one
// derives from FormsViewGroup, itself a ViewGroup.)
using System.ComponentModel;
using Android.Content;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
	public abstract class VisualElementRenderer<TElement> : AViewGroup where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context)
			: base(context)
		{
		}

		public TElement Element { get; private set; }

		public void SetElement(TElement element)
		{
			TElement oldElement = this.Element;
			this.Element = element;

			if (oldElement != null)
			{
				oldElement.PropertyChanged -= this.OnElementPropertyChanged;
			}

			if (element != null)
			{
				element.PropertyChanged += this.OnElementPropertyChanged;
			}

			this.OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
		}
	}
}
