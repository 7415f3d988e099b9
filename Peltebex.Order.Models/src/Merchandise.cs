using System;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
    /// <summary>
    /// One merchandise item listed in MerchandiseData.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Merchandise
    {
    }
}
