/*
 * Logs the real time since startup in Awake and in Start, then Start, as a coroutine, loads the
 * "Title" scene asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class EnterToNewScenes : MonoBehaviour {

	void Awake () 
	{
		Debug.Log("Time.time is :"+Time.realtimeSinceStartup);
	}

	IEnumerator Start () 
	{

		Debug.Log("Start Time.time is :"+Time.realtimeSinceStartup);
		AsyncOperation async;

		async =SceneManager.LoadSceneAsync("Title");

		yield return async;

	}
}
