/*
 * Maps string keys to decimal prices, and JsonDictionary makes Json.NET write it as a plain JSON
 * object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	[JsonDictionary]
	public class LocationMenuItemPrices : Dictionary<string, decimal> { }
}
