/*
 * On click, stores "No" under the UseWeather preference when the label shows a yes answer.
 */
using UnityEngine;

public class ClickScript : MonoBehaviour {

    public UILabel text;

	void OnClick () {
        if (text.text == "是" || text.text == "Yes")
        {
            Debug.LogWarning("XIUGAICHENG   Useless");
            PlayerPrefs.SetString("UseWeather", "No");
        }
	}
}
