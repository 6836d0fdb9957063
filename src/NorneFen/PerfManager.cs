/*
 * Keeps one integer performance level, stores it as JSON in PlayerPrefs and pushes it to
 * registered handlers. Awake loads the stored level. Assigning a different optionLevel first
 * notifies the handlers, then saves. A handler receives the current level as soon as it registers.
 */
using UnityEngine;
using NorneFen.Util;
using System.Collections.Generic;
using System;
using MiniJSON;

namespace NorneFen
{
	public class PerfManager : ManagerBase<PerfManager>
	{
		public string KEY = "Performance";

		protected HashSet<IPerfHandler> mHandlers = new HashSet<IPerfHandler>();
		private int mOptionLevel = 0;
		public int optionLevel
		{
			get { return this.mOptionLevel; }
			set 
			{
				// An equal value returns early, so assigning 2 when the level is already 2 neither
				// notifies nor saves.
				if(this.mOptionLevel == value)
					return;

				this.mOptionLevel = value;
				this.NotifyOptionLevel();
				this.Save();
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
			this.Load();
		}

		public void RegisterHandler(IPerfHandler handler)
		{
			if (!this.mHandlers.Contains (handler)) {
				this.mHandlers.Add (handler);
				handler.OnOptionChanged(this.optionLevel);
			}
		}

		public void UnregisterHandler(IPerfHandler handler)
		{
			if (this.mHandlers.Contains (handler)) {
				this.mHandlers.Remove (handler);
			}
		}

		private void NotifyOptionLevel()
		{
			// Building a new set drops null entries without changing mHandlers while it is being
			// enumerated.
			HashSet<IPerfHandler> handlers = new HashSet<IPerfHandler> ();

			foreach (IPerfHandler handler in this.mHandlers) {
				if(handler != null) {
					handler.OnOptionChanged (this.optionLevel);
					
					handlers.Add(handler);
				}
			}

			this.mHandlers = handlers;
		}

		public void Load()
		{
			string json = string.Empty;
			if (PlayerPrefs.HasKey (this.KEY) == false) {
				return;
			}
			
			json = PlayerPrefs.GetString (this.KEY);
			
			Dictionary<string, object> dict = Json.Deserialize (json) as Dictionary<string, object>;
			if (dict == null)
				return;
			
			int optionLevel = 0;
			if (MiniJSON.Util.ParseInt (dict, "optionLevel", ref optionLevel)) {
				// Assigning through the property means a stored value that differs notifies
				// handlers and writes the same JSON back.
				this.optionLevel = optionLevel;
			}
		}
		
		public void Save()
		{
			Dictionary<string, object> dict = new Dictionary<string, object> ();
			dict.Add("optionLevel", this.optionLevel);
			
			string json = Json.Serialize (dict);
			
			PlayerPrefs.SetString(this.KEY, json);
		}

	}
}
