using System;

namespace Teldafen
{
	/// <summary>
	/// A store product; the store fills in its name, description and price.
	/// </summary>
	[Serializable]
	public class PurchaseItem
	{
		public enum IAPTypeEnum { CONSUMABLE, NONCONSUMABLE, SUBSCRIPTION }

		public string id;
		public string name;
		public string description;
		public string price_string;
		public string price_code;
		public double price_decimal;
		public IAPTypeEnum type;
	}
}
