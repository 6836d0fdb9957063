/*
 * Loads the "Title" scene as soon as this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILogo : MonoBehaviour
{
	void Start () {
		ChangeScenes();
	}
	private void ChangeScenes()
	{
		SceneManager.LoadScene("Title");
	}
}
