/*
 * One chosen option of a saved item, with its availability flag and nested options of the same
 * type, serialized as a data contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class FavoriteItemOption
	{
		[DataMember]
		public string OptionId { get; set; }
		[DataMember]
		public string OptionName { get; set; }
		[DataMember]
		public bool IsAvailable { get; set; }
		[DataMember]
		public List<FavoriteItemOption> Options { get; set; }
	}
}
