/*
 * Marks a seven-day reward strip. Days before rewardNum, which is read from the stored "RewardDay"
 * value, get a dark cover, and the current day gets its OK sprite.
 */
using UnityEngine;

public class RewardsChanged : MonoBehaviour {

	public RewardsItem[] itemRewards;
	public int rewardNum;	//Server gets

	int totalNum = 7;

	void Start()
	{
		// The server hands the day with the player's values at login.
		rewardNum = (int)NorneFen.DataStorageManager.instance.LoadString("RewardDay").number;
		StartTest();
	}

	public void StartTest()
	{
		for(int i=0;i<rewardNum;i++)
		{
			itemRewards[i].coverBlack.SetActive(true);
		}

		// Together these two checks cover every rewardNum, so itemRewards[rewardNum] is always
		// ticked. For example, 3 covers items 0–2 and ticks item 3. rewardNum must be below
		// itemRewards.Length.
		if(rewardNum!= totalNum-1 || rewardNum == 0)
		{
			itemRewards[rewardNum].OKSprite.SetActive(true);
		}
		if(rewardNum == totalNum-1)
		{
			itemRewards[rewardNum].OKSprite.SetActive(true);
		}

	}

	/// <summary>
	/// Recivedd content.
	/// </summary>
	public void RecivedContent()
	{
		string numbers = itemRewards[rewardNum].labelNum.text;
		string heartOrdiamond = itemRewards[rewardNum].heartOrDiamond.spriteName;

		Debug.Log("已领取  "+rewardNum+ " 天的奖励。 可接受奖励类型为   "+heartOrdiamond+"    数量为   "+numbers);
	}
}
