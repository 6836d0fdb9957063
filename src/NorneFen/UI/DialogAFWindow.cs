using UnityEngine;
using System;
using System.Collections;

using NorneFen;
using NorneFen.Notice;

namespace NorneFen.UI
{
	/// <summary>
	/// Notice after.
	/// </summary>
	public class DialogAFWindow : MonoBehaviour {
		public GameObject dialog;
		bool isOpenAFDialog = false;
		/// <summary>
		/// Nonzero requests the notice as soon as the window wakes.
		/// </summary>
		public int rewardDlg = 0; //request the notice on awake or not: non-zero is yes, 0 is no;

		void Awake()
        {
			// Without a dialog assigned, no notice is requested on wake.
			if(dialog == null) return;
			
			if(rewardDlg != 0)
			{
				ManagerBase<NoticeAFManager>.instance.RequestNoticeAF();
			}
		}

		void Update () {
			isOpenAFDialog = SingleClass.GetInstance().openAfterDialog; //set value;
			if(isOpenAFDialog)
			{
				// Reset before the coroutine starts so a single request opens a single notice.
				SingleClass.GetInstance().openAfterDialog = false;   // reset value
				StartCoroutine(DelayOpenAFDlg());
			}
		}
		/// <summary>
		/// Delays the open AF dlg.
		/// </summary>
		/// <returns>The open AF dlg.</returns>
		IEnumerator DelayOpenAFDlg()
		{
			// Waits 0.15 seconds before requesting the notice.
			yield return new WaitForSeconds (0.15f);
			ManagerBase<NoticeAFManager>.instance.RequestNoticeAF();
		}

		/// <summary>
		/// Opens the rewards dlg.
		/// </summary>
		/// <param name="prefab">Prefab.</param>
		void OpenRewardsDlg(GameObject prefab)
		{
			UIRoot uiroot = null;
			if(ManagerBase<UIManager>.instance)
				uiroot =ManagerBase<UIManager>.instance.uiRoot;
			else
				uiroot = UnityEngine.Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
			
			GameObject obj = Instantiate(prefab);
			// Attached under the UI root, and the prefab's local transform is then copied over.
			obj.transform.parent = uiroot.transform;
			obj.transform.localPosition = prefab.transform.localPosition;
			obj.transform.localRotation = prefab.transform.localRotation;
			obj.transform.localScale = prefab.transform.localScale;
		}

		/// <summary>
		/// Checks the rewards.
		/// </summary>
		void CheckRewards()
		{
			if(PlayerPrefs.HasKey("RewardsDate"))
			{
				DateTime curTime = DateTime.Now.Date;
				string getTime = PlayerPrefs.GetString("RewardsDate");
				
				DateTime localDateTime = DateTime.Parse(getTime);
			}
		}
	}
}
