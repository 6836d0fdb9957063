using UnityEngine;

public class RewardsItem : MonoBehaviour {

	/// <summary>
	/// Cover and check mark show claimed and current days.
	/// </summary>
	public GameObject coverBlack;  //遮罩 
	public GameObject OKSprite;	   //勾 辨认 是否获得 奖励
	public UILabel labelNum;	   //多少个钻石 或者心
	public UISprite heartOrDiamond; //钻石 或者心
}
