using UnityEngine;

using NorneFen;
using NorneFen.Net;
using NorneFen.Mail;

public class MailNumber : MonoBehaviour
{

	/// <summary>
	///A frame of transform .
     /// </summary>
	public Transform frameObj;

	//filed for receive mails of number;
	public  UILabel mailNumLabel;
	
	//local label ;
	UILabel selfLabel;

	//int of receive mails number by GetComponent;
	int receivedNum;
	//read but did not open email;
	int haveSeenNum;
	//real mails number for present	
	int mailNum;
	//get number result
	bool result;	
	
	// Use this for initialization
	void Awake () 
	{
		
		// Negative seen counts are clamped to zero.
		if(PlayerPrefs.GetInt("haveSeen")<=0)
			PlayerPrefs.SetInt("haveSeen",0);
	}
	
	void Start()
	{
		selfLabel = GetComponent<UILabel> ();
		
		RefreshMailNum(); //init data first;
		
		// Polled every 0.03 seconds.
		InvokeRepeating("CheckNumChange",0f,0.03f);
		
		
	}
	//Repeat invoking
	public void RefreshMailNum()
	{
		if(mailNumLabel != null)
		{
			result = int.TryParse(mailNumLabel.text,out receivedNum);
			if(result)
			{
				SingleClass.GetInstance().receiveMailNumTemp = receivedNum;
				
				haveSeenNum = PlayerPrefs.GetInt("haveSeen");
				
				// The badge shows received mails minus seen ones, for example 5 received minus 2
				// seen gives 3.
				mailNum = receivedNum - haveSeenNum;

				selfLabel.text = mailNum.ToString ();
				 
				// The seen count is cleared when nothing is received.
				if(haveSeenNum <= 0 || receivedNum == 0)   //case:test 
					PlayerPrefs.SetInt("haveSeen",0);
				
			}	
			else
			{
				Debug.LogError ("result is not all number");	
			}
		}
		
	}
	
	void CheckNumChange()
	{
		bool isCheckNum = SingleClass.GetInstance ().isFreshNum;
		
		if(isCheckNum )         //clived the delete key; need to fresh num
		{
			RefreshMailNum();
			SingleClass.GetInstance().isFreshNum = false;  // to reset value; 
		}
		
		result = mailNumLabel != null && int.TryParse(mailNumLabel.text,out receivedNum);
		
		if(result)
		{
			int num = SingleClass.GetInstance().receiveMailNumTemp;
			// Recomputes when the received count differs from the cached one.
			if(num != receivedNum)         // check receive mail num chenage with local or not
				RefreshMailNum ();
		}
		HideFrameIfEmpty ();
	}
	
	void HideFrameIfEmpty()
	{
		if(frameObj!=null)
		{
			if(frameObj.gameObject.activeSelf)
			{
				// The frame is only hidden here, never shown again.
				if( (mailNum) <=0 || receivedNum==0 )
				{
					frameObj.gameObject.SetActive(false);		
				}
			}
		}
	}
}
