/*
 * Sets the static isFirstInMainScene flag, which every instance shares, to true when any instance
 * starts.
 */
using UnityEngine;

using NorneFen.Notice;
using NorneFen;

public class EscapeInput : MonoBehaviour {
	public static bool isFirstInMainScene;
	void Start () 
	{

		if (isFirstInMainScene == false)
			isFirstInMainScene = true;

	}


	public void OpenExchangeWindow()
	{

	}

}
