/*
 * Handles a button whose UILabel caption matches one of two literal texts by deleting the
 * PlayerPrefs key named in SingleClass.deleteKey.
 */
using UnityEngine;

public class DeleteKey : MonoBehaviour {

	private UILabel buttonLabel;

	void Start () {
		buttonLabel = GetComponent<UILabel> ();
	}

	public void IsDelete()
	{
		if(buttonLabel)
		{
			string localTxt = buttonLabel.text;

			if(localTxt == "删除" || localTxt == "领取")
			{
				DeleteKeyAndSetMailNum();

			}
		}
	}
	/// <summary>
	/// Deletes the key and set mail number.
	/// </summary>
	void DeleteKeyAndSetMailNum()
	{
		string deleteStr = SingleClass.GetInstance().deleteKey;

		if(deleteStr !=null)
		{
			PlayerPrefs.DeleteKey(deleteStr);
		}
		
		// GetInt returns 0 for a missing "haveSeen" key, so a decrement can store -1; it runs even
		// when deleteKey is null.
		int seenCount = PlayerPrefs.GetInt("haveSeen");
		seenCount--;
		PlayerPrefs.SetInt("haveSeen",seenCount);
	}
}
