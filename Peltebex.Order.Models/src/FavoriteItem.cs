/*
 * A saved order item with its chosen options, serialized as a data contract. It turns its
 * numeric-string build type into the BuildType enum and decides whether the item can be ordered
 * from a given menu. IsAvailableForOrdering uses the BuildType property and RequiresBread, and
 * looks up each top-level option through Menu.FindOption to check its modifier group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peltebex.Order.Models
{
	[DataContract]
	[Serializable]
	public class FavoriteItem : ProfileBase
	{
		#region Properties
		[DataMember]
		public string FavoriteId { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string ItemId { get; set; }
		[DataMember]
		public string ItemName { get; set; }
		[DataMember]
		public bool IsAvailable { get; set; }
		[DataMember]
		public string BuildTypeId { get; set; }
		[DataMember]
		public string CategoryId { get; set; }
		[DataMember]
		public List<FavoriteItemOption> Options { get; set; }
		#endregion

		#region Properties
		public BuildType BuildType
		{
			get
			{
				BuildType retVal = BuildType.Unknown;
				// Falls back to Unknown when BuildTypeId is null, is not an integer, or is an
				// integer with no matching enum member, such as "999".
				if (int.TryParse(BuildTypeId, out int buildType) && Enum.IsDefined(typeof(BuildType), buildType))
				{ retVal = (BuildType)buildType; }

				return retVal;
			}
		}
		#endregion

		public bool RequiresBread()
		{
			bool retVal = false;

			switch (BuildType)
			{
				case BuildType.Sub6Inch:
				case BuildType.SubFootlong:
				case BuildType.Wrap:
				case BuildType.MiniSub4Inch:
				case BuildType.Sub6InchWithEgg:
				case BuildType.Sub6InchWithEggWhite:
				case BuildType.SubFootlongWithEgg:
				case BuildType.LargeWrap:
				case BuildType.RegularWrap:
				case BuildType.BreakfastWrap:
					retVal = true;
					break;
			}

			return retVal;
		}

		public bool IsAvailableForOrdering(Menu menu)
		{
			// A null Options list counts as all options available, while a null menu makes the
			// item unorderable.
			bool retVal = menu != null && IsAvailable && (Options?.TrueForAll(option => option.IsAvailable) ?? true);

			if (retVal)
			{
				// Cookies need at least one option, and bread-based builds need at least one
				// top-level option that the menu places in the Bread modifier group.
				if ((BuildType == BuildType.Cookies) && (Options?.Count ?? 0) == 0)
				{ retVal = false; }
				else if (RequiresBread())
				{
					if ((Options?.Count ?? 0) == 0)
					{ retVal = false; }
					else
					{
						retVal = Options.Any(option =>
						{
							bool anyBread = false;

							// An option the menu does not know returns null here and counts as no
							// bread.
							MenuOption menuOption = menu.FindOption(option.OptionId);

							if (menuOption?.ModifierGroupType == ModifierGroupType.Bread)
							{ anyBread = true; }

							return anyBread;
						});
					}
				}
			}

			return retVal;
		}
	}
}
