/*
 * Storage kinds; one storage may set both, and loads try Network first.
 */
namespace NorneFen
{
	[System.Flags]
	public enum DataStorageFlags
	{
		Local = 1,
		Network = 2,
	}
}
