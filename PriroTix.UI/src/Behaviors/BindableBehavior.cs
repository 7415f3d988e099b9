using System;
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    /// <summary>
    /// A behavior that keeps the element it is attached to and shares its BindingContext, so the
    /// behavior's own bindable properties can be bound to the page's view model.
    /// </summary>
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        #region Properties

        public T AssociatedObject { get; private set; }

        #endregion

        #region Override Methods

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
            AssociatedObject = null;
        }

        #endregion

        #region Event Handler

        private void OnAssociatedBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = AssociatedObject?.BindingContext;
        }

        #endregion
    }
}
