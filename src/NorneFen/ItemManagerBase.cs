/*
 * Generic item manager in which each value of the enum type T maps to an ItemTemplateList holding
 * the template components of one Type on this GameObject. Subclasses register categories with
 * SetTemplateList. Setting currentType then selects the list used by the index, id, name, add,
 * remove and sort operations, which return null, 0 or false when that type has no list. Guid
 * lookup, full listing and name search cover every registered list, and random picks work on a
 * given type. ExecuteInEditMode lets it run in the editor as well.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace NorneFen
{
	[ExecuteInEditMode()]
	[AddComponentMenu("NorneFen/Item/Item Manager")]
	public abstract class ItemManagerBase<T> : ItemManager where T : struct, IComparable, IConvertible, IFormattable
	{
		private T mCurrentType;
		private ItemTemplateList mCurrentList;
		
		// itemTemplates key is current item type
		protected Dictionary<T, ItemTemplateList> mTemplateLists = new Dictionary<T, ItemTemplateList>();
		
		/// <summary>
		/// Returns null when the registered ItemManager is not this particular generic type.
		/// </summary>
		public static new ItemManagerBase<T> instance {
			get {
				return ManagerBase<ItemManager>.instance as ItemManagerBase<T>;
			}
		}
		
		public override System.Enum currentEnum {
			get {
				return (System.Enum)(object)currentType;
			}
			set {
				currentType = (T)(object)value;
			}
		}
		
		public T currentType {
			get {
				return mCurrentType;
			}
			set {
				mCurrentType = value;
				// The selected list is cached here, so a type registered with SetTemplateList
				// after it was chosen is not picked up until currentType is assigned again.
				if (!mTemplateLists.TryGetValue(mCurrentType, out mCurrentList)) {
					mCurrentList = null;
				}
			}
		}
		
		public override int currentMaxID {
			get { return mCurrentList == null ? 0 : mCurrentList.maxId; }
		}
		
		public override int currentTemplateCount {
			get { return mCurrentList == null ? 0 : mCurrentList.itemCount; }
		}
		
		private string[] mTemplateTypes;
		public string[] templateTypes {
			get {
				return mTemplateTypes;
			}
		}
		
		public ItemManagerBase()
		{
			// Enum names are kept in declaration order, one per value of T.
			mTemplateTypes = Enum.GetNames(typeof(T));
		}

        protected virtual void Start()
        {
			// Reading every list here forces each one to build from the GameObject's components.
			ItemTemplate[] templates = GetAllItemTemplates();
			string itemNames = string.Empty;
			foreach (ItemTemplate template in templates) {
				itemNames += "\n"+ template.itemName;
			}
			Logger.Log("ItemManager.Start() : items in list" + itemNames);
        }
		
		protected void SetTemplateList(T itemType, Type templateType)
		{
			// Dictionary.Add throws if the same item type is registered twice.
			mTemplateLists.Add(itemType, new ItemTemplateList(templateType, this));
		}
		
		public override ItemTemplate AddTemplate(int index) {
			if (mCurrentList == null) {
				return null;
			}
			
			return mCurrentList.AddItem(index);
		}
		
		public override bool RemoveTemplate(ItemTemplate item)
		{
			if (mCurrentList == null) {
				return false;
			}
			
			return mCurrentList.RemoveItem(item);
		}
		
		public override ItemTemplate GetTemplateByGuid(string guid)
		{
			// The first list containing the guid wins; Dictionary value order is not a defined
			// search order.
			foreach (ItemTemplateList list in mTemplateLists.Values) {
				ItemTemplate result = list.GetByGuid(guid);
				if (result != null) {
					return result;
				}
			}
			
			return null;
		}
		public override ItemTemplate GetTemplateAt(int index)
		{
			if (mCurrentList == null) {
				return null;
			}
			
			return mCurrentList.GetAt(index);
		}
		
		public override ItemTemplate[] GetTemplateById(int id)
		{
			if (mCurrentList == null) {
				return null;
			}
			
			return mCurrentList.GetById(id);
		}
		
		public override ItemTemplate[] GetTemplateByName(string name)
		{
			if (mCurrentList == null) {
				return null;
			}
			
			return mCurrentList.GetByName(name);
		}
		
		public override ItemTemplate[] GetAllItemTemplates()
		{
			List<ItemTemplate> itemList = new List<ItemTemplate>();
			
			foreach (ItemTemplateList templateList in mTemplateLists.Values)
			{
				foreach (ItemTemplate it in templateList.GetAll()) {
					itemList.Add(it);
				}
			}
			
			return itemList.ToArray();
		}
		
		public virtual ItemTemplate[] GetItemTemplates(T itemType)
		{
			ItemTemplateList list;
			if (!mTemplateLists.TryGetValue(itemType, out list)) {
				return null;
			}
			return list.GetAll();
		}
		
		public virtual T2[] GetAllItemTemplates<T2>() where T2 : ItemTemplate
		{
			ItemTemplate[] templates = GetAllItemTemplates();
			List<T2> list = new List<T2>();
			foreach (ItemTemplate template in templates) {
				// The type test also accepts subclasses of T2.
				if (template is T2) {
					list.Add(template as T2);
				}
			}
			return list.ToArray();
		}
		
		public override void SortTemplate()
		{
			if (mCurrentList == null) {
				return;
			}
			mCurrentList.Sort();
		}
		
		public override ItemTemplate[] FindAllByName(string partial)
		{
			ItemTemplate[] templates = GetAllItemTemplates();
			List<ItemTemplate> list = new List<ItemTemplate>();
			HashSet<ItemTemplate> hash = new HashSet<ItemTemplate>();
			
			// Results come in three ranked passes: exact match, then prefix, then substring, with
			// the hash set keeping each template to one entry. For "sword" with names Sword,
			// Swordfish and Longsword, the result order is Sword, Swordfish, Longsword.
			partial = partial.ToLower();
			foreach (ItemTemplate template in templates) {
				if (template.itemName.Equals(partial, StringComparison.OrdinalIgnoreCase)) {
					list.Add(template);
					hash.Add(template);
				}
			}
			foreach (ItemTemplate template in templates) {
				if (template.itemName.StartsWith(partial, StringComparison.OrdinalIgnoreCase) && !hash.Contains(template)) {
					list.Add(template);
					hash.Add(template);
				}
			}
			foreach (ItemTemplate template in templates) {
				if (template.itemName.ToLower().Contains(partial) && !hash.Contains(template)) {
					list.Add(template);
					hash.Add(template);
				}
			}
			return list.ToArray();
		}
		
		public override bool ValidType()
		{
			ItemTemplateList list;
			// Lists are created by SetTemplateList and never stored as null, so in practice this
			// checks only whether currentType is registered.
			if (!mTemplateLists.TryGetValue(currentType, out list)) {
				return false;
			}
			return list != null;
		}
		
		/// <summary>
		/// Weighted pick: with weights 1, 0 and 3 the total is 4 and a roll r in [0,4] is drawn; r
		/// ≤ 1 returns the first template, the zero-weight one is skipped, and otherwise the third
		/// is returned.
		/// </summary>
		public virtual ItemTemplate GetRandomItemTemplate(T itemType)
		{
			ItemTemplate[] itemTemplates = GetItemTemplates(itemType);
			
			// Find the sum of the random weights for this array of items
			float totalWeight = 0;
			for (int i = 0; i < itemTemplates.Length; i++)
			{
				totalWeight += itemTemplates[i].randomWeight;
			}
			
			// Select a random number between 0 and the sum
			float randomSelection = UnityEngine.Random.Range(0, totalWeight);
			
			// Compare the summation of the probabilities
			totalWeight = 0;
			
			for (int i = 0; i < itemTemplates.Length; i++)
			{
				if (itemTemplates[i].randomWeight == 0)
				{
					continue;
				}
				
				totalWeight += itemTemplates[i].randomWeight;
				
				// If the randomselection is within the summation range, this just won the selection
				if (randomSelection <= totalWeight)
				{
					return itemTemplates[i];
				}
			}
			
			// Reached when every weight is zero: the roll is 0 and each template is skipped.
			return null;
		}
	}
}
