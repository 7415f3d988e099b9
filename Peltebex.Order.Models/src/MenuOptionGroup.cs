/*
 * A named group of menu options, keyed by option id, with a visibility flag; Items starts as an
 * empty dictionary when the group is created with new.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuOptionGroup
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsVisible { get; set; }

        [DataMember]
        public Dictionary<string, MenuOption> Items { get; set; } = new Dictionary<string, MenuOption>();
    }
}
