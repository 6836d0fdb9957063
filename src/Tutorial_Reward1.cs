/*
 * Reward button: passes 10 to SetPlayerCoins, refreshes the in-game inventory labels and, only at
 * tutorial step 9, calls Step10.
 */
using UnityEngine;

public class Tutorial_Reward1 : MonoBehaviour {
	
	public GameObject BtnReward;
	
	void Start () {
		UIEventListener.Get(BtnReward).onClick = this.OnBtnRewardClick;
	}

	void OnBtnRewardClick (GameObject btn) {
		InventoryManager.instance.SetPlayerCoins(10);
		InventoryManager.instance.UpdateInventoryLabels((int)ZPLAYUIType.InGame);
		
		if(DialogTutorialPanel.mInstance.mTutorialMission.m_iTutorialStep == 9)
		{
			DialogTutorialPanel.mInstance.Step10();
		}
	}
}
