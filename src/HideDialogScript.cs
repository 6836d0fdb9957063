using UnityEngine;
using PopStarArcade;

public class HideDialogScript : MonoBehaviour {

	///<summary>
	///
	/// if dialogCloseUI== true,hide this dlg;
	/// if dialogCloseUI== false,don't hide this dlg;
	/// </summary>
	public static bool isCloseUI;

	///<summary>
	///<para> to disable button of dialog</para>
	///</summary>

	public static bool cancelUI;
	///<summary>
	///giftBagUI  to disable and set live time for dialog
	///</summary>
	public static bool giftBagUI;
   
	int coinNum;
	int oldCoinNum;

	void Start () 
	{	
		coinNum = ItemManager.instance.coinItem.itemCount;
		isCloseUI = true;
		cancelUI = false;
		giftBagUI =true;

		// Checks for closing every 0.1 seconds.
		InvokeRepeating ("DestroyObj",0f,0.1f);
		ItemSlotsMask.instanceMask.ChangeCollider (true);

	}
	/// <summary>
	/// (Closed the game of game logic settings)Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		// Blocks game buttons while the dialog is enabled.
		PSALogic.bEnableButton = false;
	}
	/// <summary>
	/// (Open the game of game logic settings)Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		PSALogic.bEnableButton = true;
	}

	void OnDestroy()
	{
		ItemSlotsMask.instanceMask.ChangeCollider (false);
	}

	void DestroyObj()
	{
		oldCoinNum = coinNum;

		coinNum = ItemManager.instance.coinItem.itemCount;

		// Any drop in coins, such as a purchase, closes the dialog.
		if(oldCoinNum > coinNum)
		{
			Destroy(gameObject);
		}
		if(cancelUI)
		{
			cancelUI = false;
			PSALogic.instance.mGameEnded = true;
			Destroy(gameObject);
		}
	}



	///<summary>
	/// <para>hide the dialog which should be closed;</para>
	///</summary>
	public void HideDialog()
	{
		if(isCloseUI && giftBagUI)
		{
			// The dialog is hidden by turning off its cameras and moving it offscreen, not
			// destroyed.
			GetComponent<Camera>().enabled=false;
			GetComponent<UICamera>().enabled=false;
			transform.localPosition = new Vector3(1000f,1000f,1f);
		}

		//renew the value
		isCloseUI = true;
		giftBagUI = true;

		SetStageNum();
	}
	public void ReturnToGame()
	{
		if(PSALogic.instance.CheckGameEnd())
		{
			PSALogic.instance.mGameEnded = true;
			
			SetStageNum();
		}
	}
	public void SetStageNum()
	{
		// Stored one-based.
		int num = StageLogic.instance.stage+1; //from 0 to 100
		PlayerPrefs.SetInt("PastStageNumber",num);
	}	

}
