using UnityEngine;
using UnityEngine.SceneManagement;

public class UILogo : MonoBehaviour
{
	void Start () {
		ChangeScenes();
	}
	private void ChangeScenes()
	{
		// GetSceneByName only finds loaded scenes, so the name comes back valid only if Title is
		// already loaded.
		SceneManager.LoadScene(SceneManager.GetSceneByName("Title").name);
	}
}
