using System.Linq;
using Xamarin.Forms;

namespace PriroTix.UI.Behaviors
{
    /// <summary>
    /// Attached LineColor for entries: setting a colour adds the EntryLineColorEffect, which draws
    /// the entry's underline in that colour; clearing it back to Color.Default removes the effect.
    /// </summary>
    public static class LineColorBehavior
    {
        public static readonly BindableProperty LineColorProperty = BindableProperty.CreateAttached("LineColor", typeof(Color), typeof(LineColorBehavior), Color.Default, propertyChanged: OnLineColorChanged);

        public static Color GetLineColor(BindableObject view) => (Color)view.GetValue(LineColorProperty);

        public static void SetLineColor(BindableObject view, Color value) => view.SetValue(LineColorProperty, value);

        private static void OnLineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
                return;

            var effect = view.Effects.FirstOrDefault(e => e is EntryLineColorEffect);
            if ((Color)newValue == Color.Default)
            {
                if (effect != null)
                    view.Effects.Remove(effect);
            }
            else if (effect == null)
            {
                view.Effects.Add(new EntryLineColorEffect());
            }
        }
    }
}
