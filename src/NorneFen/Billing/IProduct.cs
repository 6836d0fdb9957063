namespace NorneFen.Billing
{
	/// <summary>
	/// A store product; the store fills in title, description and price.
	/// </summary>
	public interface IProduct
	{
		string productId { get; }
		string productTitle { get; set; }
		string productDesc { get; set; }
		string productPrice { get; set; }
	}
}
