/*
 * On click, only writes a warning to the Unity log.
 */
using UnityEngine;

public class UINoticesScript : MonoBehaviour
{
	void OnClick()
	{
		Debug.LogWarning("ALVARA CODE REACHED");
	}
}
