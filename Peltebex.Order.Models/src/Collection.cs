/*
 * Serializes a list under Items and indexes straight into it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// {0} takes the element's contract name, e.g. CollectionOfProfile for
    /// Collection&lt;Profile&gt;.
    /// </summary>
    [DataContract(Name = "CollectionOf{0}")]
    public class Collection<T>
    {
        [DataMember]
        public List<T> Items { get; set; }

        public T this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public Collection()
        {
            Items = new List<T>();
        }
    }
}
