/*
 * Logs in green when its object is enabled and in red when disabled, and while enabled logs each
 * loaded scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnableLogger : MonoBehaviour
{
    public void OnEnable()
    {
        Debug.LogFormat("<color=green>{0} enabled</color>", this.gameObject.name);
        SceneManager.sceneLoaded += Handle_LevelWasLoaded;
    }
    public void OnDisable()
    {
        Debug.LogFormat("<color=red>{0} disabled</color>", this.gameObject.name);
        // Unsubscribing here stops a disabled object from receiving scene-load events.
        SceneManager.sceneLoaded -= Handle_LevelWasLoaded;
    }

    void Handle_LevelWasLoaded (Scene scene, LoadSceneMode mode )
    {
        Debug.LogFormat("{0} was loaded", scene.name);
    }
}
