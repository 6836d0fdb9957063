/*
 * Process-wide registry of stat types, keyed by name. AddStatType appends the stat to a list, to a
 * name list and to a lookup dictionary, so the two lists stay index-aligned in registration order.
 * Registering a name a second time throws before any collection is changed.
 */
using System;
using System.Collections.Generic;

namespace NorneFen
{
	[Serializable]
	public class ItemStat
	{
		/// <summary>
		/// The dictionary exists only to detect duplicate names.
		/// </summary>
		private static Dictionary<string, ItemStat> mStatTypesDict = new Dictionary<string, ItemStat>();
		private static List<ItemStat> mStatTypes = new List<ItemStat>();
		private static List<string> mStatTypeNames = new List<string>();
		
		public static List<ItemStat> statTypes {
			get {
				return mStatTypes;
			}
		}
		
		public static List<string> statTypeNames {
			get { 
				return mStatTypeNames;
			}
		}
		
		public static void AddStatType(ItemStat statType)
		{
			if (mStatTypesDict.ContainsKey(statType.name)) {
				throw new Exception("NorneFen.ItemStat.AddStatType() error : key already added !!!");
			}
			mStatTypes.Add(statType);
			mStatTypesDict.Add(statType.name, statType);
			mStatTypeNames.Add(statType.name);
		}
		
		public string name;
	}
}
