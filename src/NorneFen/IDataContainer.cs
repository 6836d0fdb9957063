/*
 * A container of named data with a DataManager.DataClass; UpdateData takes all names, one name, a
 * given value, or a from/to number with timing.
 */
namespace NorneFen
{
	public interface IDataContainer
	{
		DataManager.DataClass dataClass { get; }
		string[] dataNames { get; }
		void UpdateData();
		void UpdateData(string dataName);
		void UpdateData(string dataName, object dataValue);
		void UpdateData(string dataName, double fromValue, double toValue, float delay, float duration);
	}
}
