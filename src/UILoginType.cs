/*
 * Appends a localized QQ or WeChat login caption to the attached label's existing text; other SNS
 * types leave the text unchanged.
 */
using UnityEngine;
using NorneFen.SNS;
using NorneFen;

public class UILoginType : MonoBehaviour {
	
	public UILabel label;

	void Awake()
	{
		label = transform.GetComponent<UILabel> ();
	}

	void Start () {
		if (SNSManager.instance.snsType == "SNSQQ") 
		{
			label.text += LocalizationManager.instance.Get("Word/QQLogin");
		}
		else if (SNSManager.instance.snsType == "WeChat") 
		{
			label.text += LocalizationManager.instance.Get("Word/WeixinLogin");
		}
	}
	
}
