/*
 * Event data holding one settable flag, IsAnimating, and nothing else.
 */
using System;
namespace PriroTix.UI.Behaviors
{
    public class ToggleButtonEventArgs : EventArgs
    {
        public bool IsAnimating { get; set; }
    }
}
