using UnityEngine;

public class AfterRewardsDlg : MonoBehaviour {
	
	/// <summary>
	/// Opens the AF dlg.
	/// </summary>
	public void OpenAFDlg()
	{
		// DialogAFWindow polls this flag to open the after notice.
		SingleClass.GetInstance().openAfterDialog = true;
	}
}
