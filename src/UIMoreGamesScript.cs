/*
 * On click, opens a fixed store listing page with Application.OpenURL.
 */
using UnityEngine;

public class UIMoreGamesScript : MonoBehaviour {

	void OnClick(){
		string marketUrl = string.Empty;

		marketUrl = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";

		Application.OpenURL(marketUrl);
	}
}
