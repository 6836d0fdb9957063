/*
 * Drives a login sequence as a status machine: SNS initialization, SNS login, then server
 * connection, ending in Done or Failed. Login pushes snsType and clientType into the SNS and
 * network managers and subscribes to their status changes, which OnChangeSNS and OnChangeClient
 * translate into LoginStatus values. passToLogin and passToConnect decide whether GetNextStatus
 * moves on by itself from InitializedSNS and LoggedInSNS; otherwise Play starts the server
 * connection. Update fails the login when an in-flight step outlasts loginTimeout. The types and
 * whether Done was reached are kept in PlayerPrefs, so Start can replay the last successful login.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

namespace NorneFen
{
	public class LoginManager : ManagerLogic<LoginManager, LoginStatus>
	{
		/// <summary>
		/// PlayerPrefs key for a JSON object with snsType, clientType and isLoggedIn, written by
		/// SaveLoginInfo and read by LoadLoginInfo.
		/// </summary>
		public const string KEY_LoginInfo = "LoginInfo";
		
		/// <summary>
		/// Invoked from OnEnterDone, after the login info has been saved.
		/// </summary>
		public EventDelegates0 onLoggedIn = new EventDelegates0();
		/// <summary>
		/// Invoked from OnLeaveLogic, after the login info has been saved.
		/// </summary>
		public EventDelegates0 onLoggedOut = new EventDelegates0();
		
		/// <summary>
		/// Copied into SNSManager by Login. An empty value makes OnEnterLogic go straight to Done
		/// and skip SNS and server steps.
		/// </summary>
		[SNSAttribute] public string snsType = "Dummy";
		[Network.Client] public string clientType = "Dummy";
		/// <summary>
		/// Seconds an in-flight step may run before Update enters Failed; compared against
		/// mElapsedTime.
		/// </summary>
		public float loginTimeout = 10;
		/// <summary>
		/// Localization key of the error dialog's format string, which gets the localized mError as
		/// its argument. When empty, OnEnterFailed opens no dialog.
		/// </summary>
		public string loginErrorKey;
		/// <summary>
		/// Localization key stored in mError when the timeout fires.
		/// </summary>
		public string loginTimeoutKey;

		public bool useLastLoginInfo = true;
		/// <summary>
		/// When set, the UIManager "LoginProcess" waiting indicator starts at SNS login and ends on
		/// Done or Failed.
		/// </summary>
		public bool waitingOnLogin = true;

		public bool goForwardAfterLogin = true;

		/// <summary>
		/// Lets GetNextStatus move from InitializedSNS to LogginInSNS; without it the sequence
		/// holds at InitializedSNS.
		/// </summary>
		public bool passToLogin;
		/// <summary>
		/// Lets GetNextStatus move from LoggedInSNS to ConnectingServer; without it the sequence
		/// holds until Play is called.
		/// </summary>
		public bool passToConnect;
	
		[DataObservable] public bool isStandAlone { get { return ManagerLogic<SNS.SNSManager, SNS.Status>.instance.isDummy; } }
		[DataObservable] public bool isLoggedIn { get { return isActive && status == LoginStatus.Done; } }
		/// <summary>
		/// Same as isLoggedIn, but false when the SNS manager is a dummy.
		/// </summary>
		[DataObservable] public bool isOnline { get { return !isStandAlone && isActive && status == LoginStatus.Done; } }
		
		/// <summary>
		/// Kept across repeated failures so its text is replaced in place rather than opening a
		/// second dialog; closed on Done.
		/// </summary>
		private UI.UIDlgCommon mErrorDialog;
		/// <summary>
		/// Localization key for the last error, taken from the timeout key or from the SNS or
		/// network manager's error string.
		/// </summary>
		private string mError;
		
		/// <summary>
		/// Reset only by Play and when InitializingSNS, LogginInSNS or ConnectingServer begin; the
		/// downloading statuses do not reset it, so ConnectingServer and DownloadingServer share
		/// one loginTimeout budget.
		/// </summary>
		private float mElapsedTime = 0;

		#region MONOBEHAVIOUR_METHODS

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// Skips the saved-login replay outside play mode.
			if (!Application.isPlaying)
				return;
			
			if (useLastLoginInfo)
				LoadLoginInfo();
		}

		#endregion
		#region MANAGER_SINGLETON_METHODS
		protected override void OnDestroy()
		{
			base.OnDestroy();

			// Sessions are torn down only in play mode.
			if (!Application.isPlaying)
				return;

			ClearLogin();
		}

		protected override void Update()
		{
			base.Update();

			// Only in-flight statuses count toward the timeout; None, LoggedInSNS (waiting for Play
			// when passToConnect is off), Done, ClearedLogin and Failed are resting states and
			// never time out.
			if (status == LoginStatus.None || status == LoginStatus.LoggedInSNS || status == LoginStatus.Done || status == LoginStatus.ClearedLogin || status == LoginStatus.Failed)
				return;
			
			// At 60 fps, deltaTime is about 0.0167, so with loginTimeout 10 a step fails after
			// about 600 frames.
			mElapsedTime += Time.deltaTime;
			if (mElapsedTime >= loginTimeout)
			{
				mError = loginTimeoutKey;
				EnterStatus(LoginStatus.Failed);
			}
		}
		#endregion
		#region LOGIN_METHODS

		/// <summary>
		/// Returns silently when nothing is saved, the JSON does not parse, or isLoggedIn is
		/// missing or false. Otherwise it restores the types, tears down any current session, and
		/// forces both pass flags so the replay runs through to the server without waiting for
		/// Play.
		/// </summary>
		public void LoadLoginInfo()
		{
			var prevData = PlayerPrefs.GetString(KEY_LoginInfo);
			if (string.IsNullOrEmpty(prevData))
				return;
			
			var data = Json.Deserialize(prevData) as Dictionary<string, object>;
			if (data == null)
				return;
			
			var isLoggedIn = false;
			if (!MiniJSON.Util.ParseBool(data, "isLoggedIn", ref isLoggedIn) || !isLoggedIn)
				return;
			
			var str = string.Empty;
			// Each type is overwritten only when its key parses, so a missing key keeps the
			// current field value.
			if (MiniJSON.Util.ParseString(data, "snsType", ref str))
				snsType = str;
			if (MiniJSON.Util.ParseString(data, "clientType", ref str))
				clientType = str;
			
			Logout(false);
			passToLogin = true;
			passToConnect = true;
			Login();
		}
		
		/// <summary>
		/// isLoggedIn records whether status is Done right now: true when called from OnEnterDone,
		/// and after Logout usually false, because ClearLogin has already moved an active manager
		/// to ClearedLogin.
		/// </summary>
		protected void SaveLoginInfo()
		{
			var newInfo = new Dictionary<string, object>();
			newInfo.Add("snsType", snsType);
			newInfo.Add("clientType", clientType);
			newInfo.Add("isLoggedIn", status == LoginStatus.Done);
			PlayerPrefs.SetString(KEY_LoginInfo, Json.Serialize(newInfo));
		}

		/// <summary>
		/// Resets the clock even when already connecting, but LogIn is not started a second time in
		/// that case.
		/// </summary>
		public void Play()
		{
			mElapsedTime = 0;
			if (status != LoginStatus.ConnectingServer)
			{
				EnterStatus(LoginStatus.ConnectingServer);
			}
		}

		/// <summary>
		/// Only snsType is forced; clientType stays as configured. The current session is logged
		/// out only when status is Done.
		/// </summary>
		public void StandAlone()
		{
			snsType = "Dummy";
			if (isLoggedIn)
				Logout(false);

			passToLogin = true;
			passToConnect = true;
			Login();
		}

		/// <summary>
		/// The subscriptions are removed again in ClearLogin. An active manager restarts from None,
		/// which GetNextStatus maps to InitializingSNS; an inactive one enters its logic, and
		/// OnEnterLogic picks the first status.
		/// </summary>
		public void Login()
		{
			ManagerLogic<SNS.SNSManager, SNS.Status>.instance.snsType = snsType;
			ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.clientType = clientType;

			ManagerLogic<SNS.SNSManager, SNS.Status>.instance.onChangeStatus.Add(OnChangeSNS);
			ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.onChangeStatus.Add(OnChangeClient);

			if (isActive)
				EnterStatus(LoginStatus.None);
			else
				EnterLogic();
		}

		/// <summary>
		/// flag changes only log output. ClearLogin runs before LeaveLogic, so OnLeaveLogic saves
		/// and reports after the sessions are closed.
		/// </summary>
		public void Logout(bool flag)
		{
			Debug.Log ("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX:LogOut:"+ManagerLogic<SNS.SNSManager, SNS.Status>.instance.snsType);

			ClearLogin();
			LeaveLogic();

			if (flag)
			{
				Debug.Log ("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX:LogOut");
				Debug.LogWarning ("ALVARA CODE REACHED");
			}
		}

		/// <summary>
		/// Each collaborator is checked before use, so this can run from OnDestroy and from Logout
		/// alike. The SNS and network logouts and unsubscriptions happen only when that manager has
		/// an api.
		/// </summary>
		public void ClearLogin()
		{
			if (ManagerBase<UI.UIManager>.instance)
				ManagerBase<UI.UIManager>.instance.EndWaiting("LoginProcess");

			if (ManagerLogic<SNS.SNSManager, SNS.Status>.instance && ManagerLogic<SNS.SNSManager, SNS.Status>.instance.api)
			{
				ManagerLogic<SNS.SNSManager, SNS.Status>.instance.Logout();
				ManagerLogic<SNS.SNSManager, SNS.Status>.instance.onChangeStatus.Remove(OnChangeSNS);
			}
			
			if (ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance && ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.api)
			{
				ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.LogOut();
				ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.onChangeStatus.Remove(OnChangeClient);
			}
			
			// The guard avoids re-entering ClearedLogin when it is already the status.
			if (isActive && status != LoginStatus.ClearedLogin)
				EnterStatus(LoginStatus.ClearedLogin);

			if (ManagerBase<ItemManager>.instance)
				ManagerBase<ItemManager>.instance.ClearLogin();
		}
		
		/// <summary>
		/// Maps SNS progress to login statuses. Any SNS status not listed leaves the login status
		/// unchanged.
		/// </summary>
		void OnChangeSNS(SNS.Status prevStatus, SNS.Status nextStatus)
		{
			switch (nextStatus)
			{
				case SNS.Status.Initialized:
					EnterStatus(LoginStatus.InitializedSNS);
					break;
				
				case SNS.Status.LoadingInfo:
					EnterStatus(LoginStatus.DownloadingSNS);
					break;
				
				case SNS.Status.LoadedInfo:
					EnterStatus(LoginStatus.LoggedInSNS);
					break;
				
				case SNS.Status.LoginFailed:
					EnterStatus(LoginStatus.SNSFailed);
					break;
			}
		}

		/// <summary>
		/// Client LoggedIn is the only path to Done apart from an empty snsType in OnEnterLogic.
		/// </summary>
		void OnChangeClient(Network.ClientStatus prevStatus, Network.ClientStatus nextStatus)
		{
			switch (nextStatus)
			{
				case Network.ClientStatus.LoginFailed:
					EnterStatus(LoginStatus.ConnectingServerFailed);
					break;
				
				case Network.ClientStatus.LoadingInfo:
					EnterStatus(LoginStatus.DownloadingServer);
					break;
				
				case Network.ClientStatus.LoggedIn:
					EnterStatus(LoginStatus.Done);
					break;
				
				case Network.ClientStatus.LoadInfoFailed:
					EnterStatus(LoginStatus.DownloadingServerFailed);
					break;
			}
		}
		#endregion
		#region LOGIN_STATUS_METHODS
		
		/// <summary>
		/// Returns the status that should follow the given one, or the same status to stay put. For
		/// example, InitializedSNS with passToLogin false returns InitializedSNS.
		/// </summary>
		public override LoginStatus GetNextStatus(LoginStatus status)
		{
			if (status == LoginStatus.None)
				return LoginStatus.InitializingSNS;
			
			if (status == LoginStatus.InitializedSNS && passToLogin)
				return LoginStatus.LogginInSNS;
			
			if (status == LoginStatus.LoggedInSNS && passToConnect)
				return LoginStatus.ConnectingServer;
			
			return status;
		}
		
		#endregion
		#region LOGIC_METHODS

		public override void OnEnterLogic ()
		{
			base.OnEnterLogic ();

			if (string.IsNullOrEmpty(snsType))
				EnterStatus(LoginStatus.Done);
			else
				EnterStatus(LoginStatus.InitializingSNS);
		}

		/// <summary>
		/// Saves the info first, then notifies, so onLoggedOut listeners see the stored state. The
		/// data updates refresh bound isLoggedIn and isOnline observers.
		/// </summary>
		public override void OnLeaveLogic ()
		{
			base.OnLeaveLogic();

			SaveLoginInfo();
			
			onLoggedOut.Invoke();

			UpdateData("isLoggedIn", isLoggedIn);
			UpdateData("isOnline", isOnline);
		}
		
		protected virtual void OnEnterInitializingSNS()
		{
			mElapsedTime = 0;
		
			ManagerLogic<SNS.SNSManager, SNS.Status>.instance.Initialize();
		}
		
		/// <summary>
		/// UIManager is used here without an existence check, unlike in ClearLogin.
		/// </summary>
		protected virtual void OnEnterLogginInSNS()
		{
			if (waitingOnLogin)
				ManagerBase<UI.UIManager>.instance.StartWaiting("LoginProcess");
			
			mElapsedTime = 0;
			
			ManagerLogic<SNS.SNSManager, SNS.Status>.instance.Login();
		}
		
		protected virtual void OnEnterDownloadingSNS()
		{
		}
		
		protected virtual void OnEnterConnectingServer()
		{			
			mElapsedTime = 0;

			ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.LogIn();
		}
		
		/// <summary>
		/// Each failure status copies its source's error into mError, then moves on to Failed,
		/// which shows it.
		/// </summary>
		protected virtual void OnEnterSNSFailed()
		{
			mError = ManagerLogic<SNS.SNSManager, SNS.Status>.instance.error;
			EnterStatus(LoginStatus.Failed);
		}
		
		protected virtual void OnEnterConnectingServerFailed()
		{
			mError = ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.errorString;
			EnterStatus(LoginStatus.Failed);
		}

		protected virtual void OnEnterDownloadingServerFailed()
		{
			mError = ManagerLogic<Network.NetworkManager, Network.ClientStatus>.instance.errorString;
			EnterStatus(LoginStatus.Failed);
		}

		/// <summary>
		/// Order matters: the waiting indicator and stale error dialog are closed first,
		/// SaveLoginInfo runs while status is Done so isLoggedIn is stored as true, and listeners
		/// run before navigation moves on.
		/// </summary>
		protected virtual void OnEnterDone()
		{
			if (waitingOnLogin)
				ManagerBase<UI.UIManager>.instance.EndWaiting("LoginProcess");
			
			if (mErrorDialog)
			{
				mErrorDialog.CloseDialog();
				mErrorDialog = null;
			}

			SaveLoginInfo();
			
			onLoggedIn.Invoke();

			UpdateData("isLoggedIn", isLoggedIn);
			UpdateData("isOnline", isOnline);

			if (goForwardAfterLogin && ManagerBase<Navigation>.instance)
				ManagerBase<Navigation>.instance.GoForward();
		}
		
		protected virtual void OnEnterFailed()
		{
			if (waitingOnLogin)
				ManagerBase<UI.UIManager>.instance.EndWaiting("LoginProcess");
			
			if (!string.IsNullOrEmpty(loginErrorKey))
			{
				if (!mErrorDialog)
					mErrorDialog = ManagerBase<UI.UIManager>.instance.OpenErrorDialog();

				// Both the format and the error are localization keys, resolved at display time.
				mErrorDialog.text = string.Format(LocalizationManager.instance.Get(loginErrorKey), LocalizationManager.instance.Get(mError));
			}
		}
		#endregion
	}
}
