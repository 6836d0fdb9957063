/*
 * Callback that takes an int level when an option changes.
 */
namespace NorneFen
{
	public interface IPerfHandler
	{
		void OnOptionChanged(int level);
	}
}
