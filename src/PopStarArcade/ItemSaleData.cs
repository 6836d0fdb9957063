namespace PopStarArcade
{
	/// <summary>
	/// An item offered for sale (the purchase dialog's sale list).
	/// </summary>
	public class ItemSaleData
	{
	}
}
