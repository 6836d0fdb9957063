/*
 * At startup, runs a coroutine that instantiates the tutorial dialog prefab, puts it under the UI
 * object and resets its local scale to one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorneFen;

public class PSATutorialSetting : MonoBehaviour {
	public GameObject UI;
	public GameObject tutorialDialog;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(ProcessShowTutorial());
	}
	
	public virtual IEnumerator ProcessShowTutorial() {
		var go = Instantiate(tutorialDialog);
		
		go.transform.parent = UI.transform;
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		yield return null;
	}
}
