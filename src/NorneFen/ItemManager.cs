/*
 * Abstract item manager registered through ManagerBase<ItemManager>; it declares the template API.
 * That API selects a current category through an enum, looks templates up by guid, index, id or
 * name, adds, removes and sorts templates in that category, and grants items. ClearLogin is an
 * empty hook that subclasses may override.
 */
using System;
using UnityEngine;

namespace NorneFen
{
	public abstract class ItemManager : ManagerBase<ItemManager>
	{
		public UIAtlas iconAtlas;
		
		/// <summary>
		/// Typed as System.Enum so callers can switch categories without knowing the concrete enum
		/// type.
		/// </summary>
		public abstract System.Enum currentEnum { get; set; }
		public abstract int currentMaxID { get; }
		public abstract int currentTemplateCount { get; }
		
		public abstract ItemTemplate AddTemplate(int index);
		public abstract bool RemoveTemplate(ItemTemplate item);
		public abstract ItemTemplate GetTemplateByGuid(string guid);
		public abstract ItemTemplate GetTemplateAt(int index);
		public abstract ItemTemplate[] GetTemplateById(int id);
		public abstract ItemTemplate[] GetTemplateByName(string name);
		public abstract ItemTemplate[] GetAllItemTemplates();
		public abstract void SortTemplate();
		public abstract ItemTemplate[] FindAllByName(string partial);
		public abstract bool ValidType();
		public abstract bool AddItem(ItemTemplate template, int count);
		public virtual void ClearLogin() {}
	}
}
