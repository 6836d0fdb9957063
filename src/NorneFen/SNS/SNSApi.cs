/*
 * Base for social-network back ends. Each action is a virtual method, and results go back through
 * protected OnResult helpers that forward to the SNSManager instance from ManagerLogic. A subclass
 * starts work in Login, InvokeSelfInfo and the other actions, then calls the matching OnResult
 * method when done. selfInfo is stored on the manager, not here. The Get helpers read id, name and
 * picture from a user dictionary by configurable keys.
 */
using UnityEngine;
using System;
using System.Collections;

namespace NorneFen.SNS
{
	public abstract class SNSApi : DataContainer
	{
		#region Const

		/// <summary>
		/// The Get helpers read these keys, and subclasses use them when building user
		/// dictionaries, so both sides must agree on them.
		/// </summary>
		public string idKey = "id";
		public string nameKey = "name";
		public string pictureUrlKey = "picture";

		public IDictionary selfInfo
		{
			// Reads and writes go straight to the manager, so every back end sees the same self
			// information.
			get { return ManagerLogic<SNSManager, Status>.instance.selfInfo; }
			set { ManagerLogic<SNSManager, Status>.instance.selfInfo = value; }
		}

		public virtual bool isDummy
		{
			get { return false; }
		}

		public virtual bool invite
		{
			get {	return true; }
		}

		// Facebook and Dummy 
		public abstract string snsType
		{
			get; 
		}
		
		#endregion

		#region Error

		/// <summary>
		/// Only subclasses write this field; error exposes it read-only.
		/// </summary>
		protected string mError;
		public string error
		{
			get {
				return this.mError;
			}
		}

		#endregion

		#region Callback
				
		/// <summary>
		/// Initialize, Login, Logout, InvokeSelfInfo, InvokeFriendList and IsLoggedIn throw unless
		/// overridden, while InitUserInfo, SendInvitation and RequestUserInfo only log.
		/// </summary>
		public virtual void Initialize ()
		{
			throw new Exception ("SNSApi.Initialize() exception : no implementation !!!");
		}

		protected void OnResultInitialize(bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultInitialize(result, error);
		}
		
		public virtual void Login ()
		{
			throw new Exception ("SNSApi.Login() exception : no implementation !!!");
		}

		protected void OnResultLogin(bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultLogin(result, error);
		}
		
		public virtual void Logout ()
		{
			throw new Exception ("SNSApi.InvokeSelfInfo() exception : no implementation !!!");
		}
		
		public virtual void InvokeSelfInfo ()
		{
			throw new Exception ("SNSApi.InvokeSelfInfo() exception : no implementation !!!");
		}

		protected void OnResultSelfInfo(IDictionary selfDict, bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultSelfInfo (selfDict, result, error);
		}

		public virtual void InitUserInfo (string userInfo)
		{
			Logger.LogWarning ("SNSApi.InitUserInfo() exception : no implementation !!!");
		}

		public virtual void InvokeFriendList ()
		{
			throw new Exception ("SNSApi.InvokeFriendList() exception : no implementation !!!");
		}

		/// <summary>
		/// Hands one friend dictionary to the manager and returns the SNSUser the manager gives
		/// back.
		/// </summary>
		protected SNSUser AddFriend (IDictionary friendDict, bool appFriend)
		{
			return ManagerLogic<SNSManager, Status>.instance.AddFriend (friendDict, appFriend);
		}

		protected void OnResultFriendList(bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultFriendList (result, error);
		}
		
		public virtual void SendInvitation(string userId)
		{
			Logger.LogException( new Exception ("SNSApi.SendInvitation() exception : no implementation !!!"));
		}

		protected void OnResultInvitation(string userId, bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultInvitation (userId, result, error);
		}

		public virtual void RequestUserInfo (string userId)
		{
			Logger.LogException( new Exception ("SNSApi.RequestUserInfo() exception : no implementation !!!"));
		}

		protected void OnResultUserInfo(string userId, IDictionary userDict, bool result, string error)
		{
			ManagerLogic<SNSManager, Status>.instance.OnResultUserInfo (userId, userDict, result, error);
		}
		
		public virtual bool IsLoggedIn ()
		{
			throw new Exception ("SNSApi.IsLoggedIn() exception : no implementation !!!");
		}

		public virtual string GetId(IDictionary dict)
		{
			// A missing dictionary or key gives an empty string. A present value is converted with
			// ToString, so a numeric id 42 becomes "42".
			if (dict == null || dict.Contains (this.idKey) == false)
				return string.Empty;

			return dict[this.idKey].ToString ();
		}

		public virtual string GetName(IDictionary dict)
		{
			if (dict == null || dict.Contains (this.nameKey) == false)
				return string.Empty;
			
			return dict[this.nameKey].ToString ();
		}

		public virtual string GetPictureURL(IDictionary dict)
		{
			// Same rule as GetId, with the two checks split.
			if (dict == null)
				return string.Empty;

			if (dict.Contains (this.pictureUrlKey) == false)
				return string.Empty;
			
			return dict[this.pictureUrlKey].ToString ();
		}
		
		#endregion
	}
}
