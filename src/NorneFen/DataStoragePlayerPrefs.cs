/*
 * Local storage backed by PlayerPrefs, where every key is prefixed with the app name, the SNS type
 * when logged in, and the self id when present, so that users and apps do not share entries.
 */
using UnityEngine;
using NorneFen;
using NorneFen.SNS;

namespace NorneFen
{
	public class DataStoragePlayerPrefs : DataStorage
	{
		public DataStoragePlayerPrefs()
		{
		}

		public override DataStorageFlags storageFlags
		{
			get
			{
				return DataStorageFlags.Local;
			}
		}

		/// <summary>
		/// Example: appName "Game", logged in with snsType "X", selfId "7" and key "hp" give
		/// "Game/X/7/hp"; when not logged in, only the SNS type is dropped and a non-empty selfId
		/// is still added.
		/// </summary>
		public static string MakeKey(string key)
		{
			var appName = ManagerBase<AppManager>.instance.appName;
			var snsType = (ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.IsLoggedIn() ? ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.snsType : string.Empty);
			var selfId = ManagerLogic<NorneFen.SNS.SNSManager, NorneFen.SNS.Status>.instance.selfId;
			if (!string.IsNullOrEmpty(snsType))
			{
				appName = appName + "/" + snsType;
			}
			if (!string.IsNullOrEmpty(selfId))
			{
				appName = appName + "/" + selfId;
			}
			appName = appName + "/" + key;
			return appName;
		}

		public override void SaveString(string key, string value, DataAccessLevel accessLevel)
		{
            key = MakeKey(key);
            PlayerPrefs.SetString(key, value);
        }

        public override string LoadString(string key)
        {
            key = MakeKey(key);
            return PlayerPrefs.GetString(key);

        }
    }
}
