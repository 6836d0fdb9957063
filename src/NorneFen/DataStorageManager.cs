namespace NorneFen
{
	/// <summary>
	/// Saves go to every enabled DataStorage on this object; loads take the first non-empty value,
	/// network storages first. A value arriving from a storage is pushed to observers of its key.
	/// </summary>
	public class DataStorageManager : ManagerBase<DataStorageManager>
	{
		public void SaveString(string key, string value)
		{
			foreach (DataStorage storage in GetComponents<DataStorage>())
			{
				if (storage.enabled)
					storage.SaveString(key, value, DataAccessLevel.Public);
			}
			OnResponse(null, key, value);
		}

		public DataStorageValue LoadString(string key)
		{
			var value = new DataStorageValue();
			foreach (DataStorageFlags flags in new[] { DataStorageFlags.Network, DataStorageFlags.Local })
			{
				foreach (DataStorage storage in GetComponents<DataStorage>())
				{
					if (storage.enabled && (storage.storageFlags & flags) != 0 && DataStorageValue.TryParseValue(storage.LoadString(key), ref value))
						return value;
				}
			}
			return value;
		}

		public void OnResponse(DataStorage storage, string key, string value)
		{
			var parsed = new DataStorageValue();
			DataStorageValue.TryParseValue(value, ref parsed);
			UpdateData(key, parsed);
		}
	}
}
