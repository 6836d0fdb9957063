/*
 * Final reward button: passes 20 to SetPlayerCoins, refreshes the in-game inventory labels, then
 * ends the tutorial with false at any step.
 */
using UnityEngine;

public class Tutorial_Reward2 : MonoBehaviour {
	
	public GameObject BtnReward;
	
	void Start () {
		UIEventListener.Get(BtnReward).onClick = this.OnBtnRewardClick;
	}

	void OnBtnRewardClick (GameObject btn) {
		InventoryManager.instance.SetPlayerCoins(20);
		InventoryManager.instance.UpdateInventoryLabels((int)ZPLAYUIType.InGame);
		
		DialogTutorialPanel.mInstance.EndTutorial(false);
	}
}
