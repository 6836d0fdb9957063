using NorneFen;
using NorneFen.Mail;
using NorneFen.UI;
using UnityEngine;

#if !MICon && !cocos
namespace PopStarArcade
{
    public class UIMailListItem : NorneFen.UI.UIMailListItem
{

	public UIButton textChildButton;
	public UIButton textLookButton;

	public UISprite mailIsLooked;
	public GameObject objectFriend;
	public GameObject objectCS;

	public NorneFen.UI.UIFlyTo flyHeart;
	public NorneFen.UI.UIFlyTo flyCoin;
	public Transform flySource;

	string mailName;
	int isLooked;

	public UILabel[] labelMessage = new UILabel[0];
	public UISprite[] spriteItem = new UISprite[0];
	public UILabel[] labelItemCount = new UILabel[0];
	public UILabel[] labelReceived = new UILabel[0];
	public UILabel[] labelDaysLeft = new UILabel[0];
	public string heartSpriteName = "Button_Heart_Take";
	public string diamondSpriteName = "Button_Diamond_Take";

	public string boxChange = "Icon_OldMail";
	public string originalSprite = "Icon_NewMail";

	protected override void InitItem()
	{
		base.InitItem();
		var content = mailData.content as MailContentItem;
		SetMailMarkSprite();

		objectFriend.SetActive(!mailData.sender.systemUser);
		objectCS.SetActive(mailData.sender.systemUser);

		foreach (UILabel label in labelMessage)
			if (label)
			{
				label.text = content == null ? string.Empty : content.message;
				StartCoroutine(TextDelay(textChildButton , true));
			}
		foreach (UISprite sprite in spriteItem)
			if (sprite)
			{
				if (content == null || !content.itemTemplate)
					sprite.gameObject.SetActive(false);
				else
				{
					sprite.gameObject.SetActive(true);
					StartCoroutine(TextDelay(textLookButton , false));

					if (content.itemTemplate == ItemManager.instance.heartItem.itemTemplate)
						sprite.spriteName = heartSpriteName;
					else if (content.itemTemplate == ItemManager.instance.coinItem.itemTemplate)
						sprite.spriteName = diamondSpriteName;

					UIButton button = sprite.GetComponent<UIButton>();
					if (button)
						button.normalSprite = sprite.spriteName;
				}

				if ((content == null || !content.itemTemplate) && mailData.sender.systemUser)
				{
					StartCoroutine(TextDelay(textLookButton , true));
				}
			}

		foreach (UILabel label in labelItemCount)
			if (label)
			{
				label.text = content == null ? string.Empty : content.itemCount.ToString("N0");
			}

		int sentDays = (int)(Clock.UtcNow - mailData.sentTime).TotalDays;
		var dateDesc = sentDays > 0 ? sentDays.ToString("N0") + LocalizationManager.instance.Get("Word/Day") : LocalizationManager.instance.Get("Word/Today");
		foreach (UILabel label in labelReceived)
			if (label)
			{
				label.text = dateDesc;
			}
		string daysLeft = string.Format(LocalizationManager.instance.Get("Dialog/Mailbox/HeartContent"), Mathf.Max(0, MailManager.instance.expirationDay - sentDays).ToString("N0"));
		foreach (UILabel label in labelDaysLeft)
			if (label)
			{
				label.text = daysLeft;
			}
		if (content != null)
			content.onReceived.Add(OnReceivedContent);
	}


	protected override void ReleaseItem()
	{
		base.ReleaseItem();
		if (mailData.content != null)
			mailData.content.onReceived.Remove(OnReceivedContent);
	}

	void OnReceivedContent(MailData data)
	{
		var content = mailData.content as MailContentItem;
		if (flyHeart && content.itemTemplate == ItemManager.instance.heartItem.itemTemplate)
		{
			if (ItemManager.instance.heartItem.itemCount < ItemManager.instance.heartItem.itemTemplate.maxCount)
				ItemManager.instance.heartItem.itemInstance.UpdateData("itemCount", ItemManager.instance.heartItem.itemCount - content.itemCount);

			invulnerable = true;
			flyHeart.source = flySource;
			mList.StartCoroutine(UIFlyTo.ProcessPlay(flyHeart, string.Empty, OnFinishedFlyHeart));
		}
		else if (flyCoin && content.itemTemplate == ItemManager.instance.coinItem.itemTemplate)
		{
			ItemManager.instance.coinItem.itemInstance.UpdateData("itemCount", ItemManager.instance.coinItem.itemCount - content.itemCount);

			invulnerable = true;
			flyCoin.source = flySource;
			mList.StartCoroutine(UIFlyTo.ProcessPlay(flyCoin, string.Empty, OnFinishedFlyCoin));
		}
	}

	void OnFinishedFlyHeart(UIFlyTo flyTo)
	{
		var content = mailData.content as MailContentItem;
		ItemManager.instance.heartItem.itemInstance.UpdateData("itemCount");
	}

	void OnFinishedFlyCoin(UIFlyTo flyTo)
	{
		var content = mailData.content as MailContentItem;
		ItemManager.instance.coinItem.itemInstance.UpdateData("itemCount");
	}

	public override void ReadContent()
	{
		var dialog = UIManager.instance.OpenDialog<UIDlgReadMail>(DialogType.ReadMail);
		if(dialog) {
			dialog.mailData = mailData;
		}else { Debug.LogError("dialog Window is null!!"); }
	}

	System.Collections.IEnumerator TextDelay(UIButton button , bool isActive){
		yield return null;
		if (button) {
			button.gameObject.SetActive (isActive) ;
		}
		else 
			Debug.LogError ("ReadButton Or ChildButton is null!!");
	}


	public void SetMailMarkSprite(){ 
		
		if(mailData!=null){
			mailName = mailData.guid;

			isLooked = PlayerPrefs.GetInt (mailName) ;

			if(mailIsLooked!=null){
				if(isLooked !=0)
					mailIsLooked.spriteName = boxChange;
				else 
					mailIsLooked.spriteName = originalSprite;
			}
			else{ Debug.LogError("Mail Mark is null!!");}
		}

	}

	public void MailIsLooked(){
		isLooked = PlayerPrefs.GetInt (mailName);
		if (isLooked == 0) {
			PlayerPrefs.SetInt (mailName, 1);
			mailIsLooked.spriteName = boxChange;
			int seenCount = PlayerPrefs.GetInt ("haveSeen");
			seenCount++;
			PlayerPrefs.SetInt ("haveSeen", seenCount);
			SingleClass.GetInstance().isFreshNum = true;
		}
		SingleClass.GetInstance().deleteKey = mailName;
	}


	public void DeletePrefsKey(){

		isLooked = PlayerPrefs.GetInt (mailName);
		if (isLooked == 1) {
			int seenCount = PlayerPrefs.GetInt ("haveSeen");
			seenCount--;
			PlayerPrefs.SetInt ("haveSeen", seenCount);
		}
		PlayerPrefs.DeleteKey (mailName);

	}



}

}
#endif
