/*
 * Holds one MenuOptionGroup per ingredient category and exposes AsDictionary, a single map from
 * option id to MenuOption merged across all the groups. The map is built on first access and
 * cached in m_Dictionary. Changes made afterwards to the groups or their Items therefore do not
 * show up in it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
    [Serializable]
    [DataContract]
    public class MenuOptions
    {
        [DataMember] public MenuOptionGroup Bread { get; set; }
        
        // NOTE: Customizations
        [DataMember] public MenuOptionGroup BreadCustomizations { get; set; }
        
        [DataMember] public MenuOptionGroup Cheese { get; set; }
        [DataMember] public MenuOptionGroup Egg { get; set; }
        [DataMember] public MenuOptionGroup Extra { get; set; }
        [DataMember] public MenuOptionGroup Protein { get; set; }
        [DataMember] public MenuOptionGroup Sauce { get; set; }

        [DataMember] public MenuOptionGroup Seasonings { get; set; }

        [DataMember] public MenuOptionGroup Vegetable { get; set; }
        [DataMember] public MenuOptionGroup Cookies { get; set; }

        [DataMember] public MenuOptionGroup Other { get; set; }

        [JsonIgnore]
        public Dictionary<string, MenuOption> AsDictionary
        {
            get
            {
                if (m_Dictionary == null)
                {
                    // Groups are merged in order from Bread to Other, and a later group overwrites
                    // an earlier entry with the same id; an id "x" in both Cheese and Extra maps
                    // to the Extra option.
                    Dictionary<string, MenuOption> options = new Dictionary<string, MenuOption>();
                    AddItemsToDictionary(options, Bread);
                    AddItemsToDictionary(options, BreadCustomizations);
                    AddItemsToDictionary(options, Cheese);
                    AddItemsToDictionary(options, Egg);
                    AddItemsToDictionary(options, Extra);
                    AddItemsToDictionary(options, Protein);
                    AddItemsToDictionary(options, Sauce);
                    AddItemsToDictionary(options, Seasonings);
                    AddItemsToDictionary(options, Vegetable);
                    AddItemsToDictionary(options, Cookies);
                    AddItemsToDictionary(options, Other);
                    m_Dictionary = options;
                }
                return m_Dictionary;
            }
        }
        private void AddItemsToDictionary(Dictionary<string, MenuOption> dictionary, MenuOptionGroup optionGroup)
        {
            // A null group or null Items is skipped, and so is an empty one, because both null > 0
            // and 0 > 0 are false.
            if (optionGroup?.Items?.Count > 0)
            {
                foreach (var key in optionGroup.Items.Keys)
                {
                    dictionary[key] = optionGroup.Items[key];
                }
            }
        }

        /// <summary>
        /// This field is not a data member, so it is never serialized and is null after
        /// deserialization until AsDictionary is first read.
        /// </summary>
        Dictionary<string, MenuOption> m_Dictionary;
    }
}
