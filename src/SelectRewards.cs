using UnityEngine;

public class SelectRewards : MonoBehaviour {
	
	/// <summary>
	/// Colour image shown once the reward is chosen.
	/// </summary>
	public GameObject colorReward;  //七天奖励 彩色图
	public GameObject grayReward; 	//七天奖励 灰色图 图
	
	public void TurnColor()
	{
		if (colorReward && grayReward) 
		{
			grayReward.SetActive (false); 
			colorReward.SetActive (true); 
		}
	}
	
	/// <summary>
	/// Opens the AF dlg.
	/// </summary>
	public void OpenAFDlg()
	{
		// DialogAFWindow polls this flag.
		SingleClass.GetInstance().openAfterDialog = true;
	}
}
