/*
 * Network data storage that uploads and requests per-user key/value strings through the
 * PHUploadSelfData and PHSelfData singletons. While enabled it listens for the login event and
 * then replays each self-data entry through the inherited OnResponse into the DataStorageManager.
 */
using System.Collections.Generic;
using UnityEngine;
using NorneFen;
using NorneFen.Network;

namespace NorneFen
{
	public class DataStorageNVPServer : DataStorageNetwork
	{
		#region variables

		#endregion

		#region constructors
		public DataStorageNVPServer()
		{
		}
		#endregion

		#region MonoBehaviour methods

		/// <summary>
		/// Subscribes to the login event; a failure here is logged and does not stop the component
		/// from enabling.
		/// </summary>
		protected virtual void OnEnable()
		{
			try
			{
				ManagerLogic<NorneFen.LoginManager, LoginStatus>.instance.onLoggedIn.Add(OnLoggedIn);
			}
			catch (System.Exception exception)
			{
				Logger.LogException(exception);
			}
		}
		protected virtual void OnDisable()
		{
			// The manager may already be gone at shutdown, so the handler is removed only when an
			// instance still exists.
			if (ManagerLogic<NorneFen.LoginManager, LoginStatus>.instance != null)
			{
				ManagerLogic<NorneFen.LoginManager, LoginStatus>.instance.onLoggedIn.Remove(OnLoggedIn);
			}
		}

		/// <summary>
		/// After login, pushes every cached key and its raw string to the storage manager as if
		/// each had just arrived from the server.
		/// </summary>
		private void OnLoggedIn()
		{
			var data = NorneFen.Network.PHSelfData.instance.selfData;
			if (data != null)
			{
				foreach (var pair in data)
				{
					OnResponse(pair.Key, pair.Value.rawData);
				}
			}
			else
			{
				Logger.LogError("OnLoggedIn  PHSelfData.instance.selfData is null !!!");
			}
		}
		#endregion

		public override void SendString(string key, string value, DataAccessLevel accessLevel)
		{
			// The access level enum goes to the upload call as its int value.
			NorneFen.Network.PHUploadSelfData.instance.RequestUploadSelfData(key, value, (int)accessLevel);
		}
		public override void RequestString(string key)
		{
			NorneFen.Network.PHSelfData.instance.RequestSelfData(key);
		}
	}
}
