using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// A group of modifiers on a menu item (MenuModifierGroups); MenuComboModifierGroup adds its
    /// quantities and options.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuModifierGroup
    {
    }
}
