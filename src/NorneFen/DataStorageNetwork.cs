/*
 * Base for storages whose data lives on a server: saving caches the value on the SNS self user and
 * then sends it, and loading reads only that local cache. Subclasses supply the transport through
 * SendString and RequestString, and report replies through OnResponse.
 */
using UnityEngine;
using NorneFen;
using NorneFen.SNS;

namespace NorneFen
{
	public abstract class DataStorageNetwork : DataStorage
	{
		#region propertys
		public override DataStorageFlags storageFlags
		{
			get
			{
				return DataStorageFlags.Network;
			}
		}
		#endregion

		#region abstract methods
		public abstract void SendString(string key, string value, DataAccessLevel accessLevel);
		public abstract void RequestString(string key);
		#endregion

		#region constructors
		protected DataStorageNetwork()
		{
		}
		#endregion


		/// <summary>
		/// The SNS cache is updated only when a self user exists and the string parses as a
		/// DataStorageValue; SendString runs in every case.
		/// </summary>
		public override void SaveString(string key, string value, DataAccessLevel accessLevel)
		{
			if (ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance && ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfUser != null)
			{
				DataStorageValue interpretedData;
				interpretedData = new DataStorageValue();
				if (DataStorageValue.TryParseValue(value, ref interpretedData))
				{
					ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfUser[key] = interpretedData;
				}
			}
			SendString(key, value, accessLevel);
		}

		/// <summary>
		/// Reads the value cached on the SNS self user, with no network request; with no SNS
		/// manager or no self user it returns an empty string.
		/// </summary>
		public override string LoadString(string key)
		{
			if (ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance && ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfUser != null)
			{
				return ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfUser[key].rawData;
			}

			return string.Empty;
		}

		/// <summary>
		/// Forwards a server reply for a key, tagged with this storage, to the DataStorageManager.
		/// </summary>
		protected void OnResponse(string key, string value)
		{
			ManagerBase<DataStorageManager>.instance.OnResponse(this, key, value);
		}
	}
}
