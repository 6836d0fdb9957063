/*
 * UI-side component that configures LoginManager, starts it, and shows its progress. Awake splits
 * editorAppFriendIds into a list and chooses one entry as the editor self id, either at random or
 * by matching editorSelfId. mEditorSelfId and mEditorAppFriendIds then give that id and the other
 * ids. Start subscribes to LoginManager status changes to show the localized status name, and
 * OnDestroy unsubscribes. Login, StandAlone and Play forward to LoginManager.
 */
using UnityEngine;

namespace NorneFen
{
	public class LoginStarter : MonoBehaviour
	{
		public UILabel labelStatus;
		
		[SNSAttribute] public string snsType = "Dummy";
		[Network.Client] public string clientType = "Dummy";
		public bool autoLogin = false;
		public bool editorRandomSelfId = true;
		public string editorSelfId = "Test1";
		public string editorAppFriendIds = "Test1,Test2,Test3," +
												  "Test4,Test5,Test6," +
												  "Test7,Test8,Test9," +
												  "Test10,Test11,Test12," +
												  "Test13,Test14,Test15," +
												  "Test16,Test17,Test18," +
												  "Test19,Test20,Test21," +
												  "Test22,Test23,Test24," +
												  "Test25,Test26,Test27," +
												  "Test28,Test29,Test30";
		
		[SNSAttribute] public string editorSnsType = "SNSQQ";
		[Network.Client] public string editorClientType = "SNSQQ";

		public bool goForwardAfterLogin = true;

		private string[] mEditorAppFriends;
		private int mEditorSelfIdIndex;
		
		public string mEditorSelfId 
		{
			// Falls back to editorSelfId only when the list is empty. For example, with no entries
			// the index is 0 and 0 >= 0; if editorSelfId "Test99" is not in the list, the index
			// stays 0 and "Test1" is returned.
			get { return mEditorSelfIdIndex >= mEditorAppFriends.Length ? editorSelfId : mEditorAppFriends [mEditorSelfIdIndex]; } 
		}
		
		/// <summary>
		/// Joins every entry except the self index. For example, "A,B,C" with index 1 gives "A,C".
		/// </summary>
		public string mEditorAppFriendIds
		{
			get
			{
				string s = string.Empty;
				for (int i=0; i<mEditorAppFriends.Length; i++)
				{
					if (mEditorSelfIdIndex == i)
						continue;
					
					if (s != string.Empty)
						s += ",";
					
					s += mEditorAppFriends [i];
				}
				
				return s;
			}
		}
		
		#region Monobehaviour Method
		void Awake ()
		{
			// RemoveEmptyEntries drops blanks, so "A,,B," yields two entries.
			mEditorAppFriends = editorAppFriendIds.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
			
			if (editorRandomSelfId)
			{
				// The integer overload excludes the max, so the index is 0 to Length-1, or 0 for
				// an empty list.
				mEditorSelfIdIndex = UnityEngine.Random.Range(0, mEditorAppFriends.Length);
			}
			else
			{
				for (int i=0; i<mEditorAppFriends.Length; i++)
				{
					if (mEditorAppFriends[i] == editorSelfId)
					{
						mEditorSelfIdIndex = i;
						break;
					}
				}
			}
		}

		void Start ()
		{
			ManagerLogic<LoginManager, LoginStatus>.instance.onChangeStatus.Add(OnChangeLoginStatus);
		}
		
		void OnDestroy ()
		{
			if (ManagerLogic<LoginManager, LoginStatus>.instance)
				ManagerLogic<LoginManager, LoginStatus>.instance.onChangeStatus.Remove(OnChangeLoginStatus);
		}
		
		void OnChangeLoginStatus(LoginStatus prevStatus, LoginStatus nextStatus)
		{
			if (labelStatus)
				labelStatus.text = LocalizationManager.instance.Get(nextStatus.ToString());
		}
		#endregion		
		#region Login Methods
		/// <summary>
		/// ClearLogin first closes any running sessions, then both pass flags are forced so the
		/// login runs on to the server connection.
		/// </summary>
		private void _Login()
		{
			ManagerLogic<LoginManager, LoginStatus>.instance.ClearLogin();
			
			ManagerLogic<LoginManager, LoginStatus>.instance.snsType = snsType;
			ManagerLogic<LoginManager, LoginStatus>.instance.clientType = clientType;
			
			ManagerLogic<LoginManager, LoginStatus>.instance.passToLogin = true;
			ManagerLogic<LoginManager, LoginStatus>.instance.passToConnect = true;
			ManagerLogic<LoginManager, LoginStatus>.instance.Login();
		}
		
		public void Login()
		{
			// Copied on every Login, so this starter's setting overrides the manager's.
			ManagerLogic<LoginManager, LoginStatus>.instance.goForwardAfterLogin = goForwardAfterLogin;
			
			_Login();
		}
		
		public void StandAlone()
		{
			ManagerLogic<LoginManager, LoginStatus>.instance.StandAlone();
		}
		
		public void Play()
		{
			ManagerLogic<LoginManager, LoginStatus>.instance.Play();
		}
		#endregion
	}
}
