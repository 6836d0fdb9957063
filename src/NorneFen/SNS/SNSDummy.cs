/*
 * Offline SNSApi in which every action reports success at once through the OnResult helpers. Login
 * reuses an id stored in PlayerPrefs, or creates and stores a new one, so the id survives
 * restarts. InvokeSelfInfo reports a self dictionary with a localized name, then reports a friend
 * list to which no friends were added. Invitations are turned off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorneFen.SNS
{
	[ExecuteInEditMode]
	public class SNSDummy : SNSApi
	{
		public Dictionary<string, object> dummyUser = new Dictionary<string, object>();
		public string dummyUserKey = "DummyUserKey";
		public string dummySelfName = "Word/Me";

		private string mSelfId;

		#region Override Functions

		override public string snsType
		{
			get { return "Dummy"; }
		}

		override public bool isDummy
		{
			get {	return true; }
		}

		override public bool invite
		{
			get {	return false; }
		}

		override public bool IsLoggedIn ()
		{
			return true;
		}
		
		override public void Initialize ()
		{
			OnResultInitialize(true, string.Empty);
		}
		
		override public void Login ()
		{
			if(PlayerPrefs.HasKey(this.dummyUserKey)) {
				this.mSelfId = PlayerPrefs.GetString(this.dummyUserKey);
			} else {
				// A new id is "Dummy_" followed by a fresh GUID string.
				this.mSelfId = "Dummy_" + Guid.NewGuid().ToString();
				PlayerPrefs.SetString(this.dummyUserKey, this.mSelfId);
			}
			OnResultLogin(true, string.Empty);
		}
		
		override public void Logout ()
		{
			
		}
		
		/// <summary>
		/// Login must run first to set mSelfId; otherwise the id entry is null.
		/// </summary>
		override public void InvokeSelfInfo ()
		{
			Dictionary<string, object> myInfo = new Dictionary<string, object>();
			myInfo.Add(this.idKey, this.mSelfId);
			myInfo.Add(this.nameKey, LocalizationManager.instance.Get(this.dummySelfName));
			myInfo.Add(this.pictureUrlKey, string.Empty);

			OnResultSelfInfo (myInfo, true, string.Empty);

			this.InvokeFriendList();
		}
		
		override public void InvokeFriendList ()
		{
			this.OnResultFriendList(true, string.Empty);
		}
		
		override public void RequestUserInfo (string userId)
		{
			IDictionary dict = new Dictionary<string, object>();
			dict.Add(this.idKey, userId);
			// Every requested id gets the same fixed name and an empty picture URL.
			dict.Add(this.nameKey, "DummyFriend");
			dict.Add(this.pictureUrlKey, string.Empty);

			OnResultUserInfo (userId, dict, true, string.Empty);
		}

		override public void SendInvitation(string userId)
		{
			OnResultInvitation (userId, true, string.Empty);
		}

		#endregion

	}

}
