namespace NorneFen.IAP
{
	/// <summary>
	/// An in-app store of items described by T.
	/// </summary>
	public class IAP<T>
	{
		public class Item
		{
		}
	}
}
