using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace Simplicity.UI.XF.Effects
{
    /// <summary>
    /// Reports every tap on the element it is attached to, short or long. The platform effect
    /// registered as "Simplicity.TapEffect" watches the touches and calls <see cref="SendTapped"/>.
    /// </summary>
    public class TapEffect : RoutingEffect
    {
        /// <summary>
        /// Raised once per tap.
        /// </summary>
        public event EventHandler<TapActionEventArgs> Tapped;

        /// <summary>
        /// Initializes a new instance of the <see cref="TapEffect"/> class.
        /// </summary>
        public TapEffect() : base("Simplicity.TapEffect")
        {
        }

        /// <summary>
        /// Raises <see cref="Tapped"/> with the element as sender; called by the platform effect.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SendTapped(TapActionEventArgs args)
        {
            Tapped?.Invoke(Element, args);
        }
    }
}
