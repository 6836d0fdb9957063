using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// One key/value back end of DataStorageManager, a component on the manager's object.
	/// </summary>
	public abstract class DataStorage : MonoBehaviour
	{
		public abstract DataStorageFlags storageFlags { get; }
		public abstract void SaveString(string key, string value, DataAccessLevel accessLevel);
		public abstract string LoadString(string key);
	}
}
