/*
 * Maps the active scene's name to a configured back or forward action and keeps an ordered history
 * of visited scene names. Each action either loads a scene synchronously, loads one asynchronously
 * behind a loading UI, opens a dialog, or opens a common dialog by type string. History starts
 * with the active scene in Awake. After that, every sceneLoaded event cuts the list at the loaded
 * scene's first occurrence and appends it, so returning to an earlier scene drops everything after
 * it. Pressing Escape triggers GoBack, subject to a top-dialog check and game-specific checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace NorneFen
{
    public class Navigation : ManagerBase<Navigation>
    {
        /// <summary>
        /// One navigation rule. It applies when the active scene's name equals levelName;
        /// actionType then decides whether levelToLoad, dialog or commonDialogType is used.
        /// </summary>
        [System.Serializable]
        public class Scene
        {
            public string levelName;
            public ActionType actionType;
            public string levelToLoad;
            public NorneFen.UI.UIDialogBase dialog;
            public string commonDialogType = string.Empty;
        }

        public enum ActionType
        {
            None,
            LoadLevel,
            LoadLevelAsync,
            Dialog,
            CommonDialog,
        }

        [DescriptionAttribute("Regex can not be used")]
        public string desc;
        public string rootScene;
        /// <summary>
        /// Searched in array order and the first rule whose levelName matches wins, so duplicates
        /// after it are ignored; backwardScenes below works the same way.
        /// </summary>
        public Scene[] forwardScenes;
        public Scene[] backwardScenes;
        public NorneFen.UI.UIDialogBase loadingDialog;
        /// <summary>
        /// After each load its last entry is the current scene, and each name appears at most once.
        /// </summary>
        protected List<string> mLevelHistory = new List<string>();

        protected override void Awake()
        {
            base.Awake();
            // The handler is only subscribed in Start, so the scene active at startup would
            // otherwise never be recorded.
            mLevelHistory.Add(SceneManager.GetActiveScene().name);
        }

        void Start()
        {
            SceneManager.sceneLoaded += Handle_LevelWasLoaded;
        }



        void OnDestroy()
        {
            // sceneLoaded is a static event, so without this the handler would keep firing for a
            // destroyed object.
            SceneManager.sceneLoaded -= Handle_LevelWasLoaded;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) 
                && !Util.Generic.topDialog)
            {
#region PopStarArcade
                // While this flag is false, Escape is swallowed entirely.
                if(PopStarArcade.PSALogic.bEnableButton == false)
                {
                    return;
                }
                // In these two scenes Escape never navigates back. It opens the option dialog only
                // when the "GoBack" pref is 1, and GetInt returns 0 for a missing key, so by
                // default nothing happens.
                if(SceneManager.GetActiveScene().name == "SingleGame" || SceneManager.GetActiveScene().name == "GamePlay")
                {
                    if(PlayerPrefs.GetInt("GoBack") == 1)
                        PopStarArcade.UIManager.instance.OpenDialog<PopStarArcade.UIDlgOption>(PopStarArcade.DialogType.Option);
                    else
                        return;
                }
                else
                {
                    GoBack();
                }
#endregion
            }
        }

        public bool GoBackHistory()
        {
            // At least the current and the previous scene are needed. For example, [Menu, Game]
            // loads Menu, and the sceneLoaded handler then trims the list to [Menu].
            if (mLevelHistory.Count <= 1)
                return false;

            LoadSceneAsync(mLevelHistory[mLevelHistory.Count - 2]);
            return true;
        }

        public bool GoRoot()
        {
            if (string.IsNullOrEmpty(rootScene))
                return false;

            LoadSceneAsync(rootScene);
            return true;
        }

        public bool GoBack()
        {
            return GoBack(0);
        }
        /// <summary>
        /// Returns true whenever a rule matches the active scene, even for None or when nothing
        /// visible happens. delay applies only to the two load actions.
        /// </summary>
        public bool GoBack(float delay)
        {
            foreach (Scene scene in backwardScenes)
            {
                if (SceneManager.GetActiveScene().name == scene.levelName)
                {
                    switch (scene.actionType)
                    {
                        case ActionType.LoadLevel:
                            // Cuts the current scene and everything after it from history before
                            // leaving.
                            RemoveHistory(SceneManager.GetActiveScene().name);
                            
                            StartCoroutine(ProcessLoadScene(scene.levelToLoad, delay));
                            break;
                        case ActionType.LoadLevelAsync:
                            RemoveHistory(SceneManager.GetActiveScene().name);
                            LoadSceneAsync(scene.levelToLoad, delay);
                            break;
                        case ActionType.Dialog:
                            NorneFen.Util.Generic.OpenDialog<NorneFen.UI.UIDialogBase>(scene.dialog);
                            break;
                        case ActionType.CommonDialog:
                            if(scene.commonDialogType == "Quit")
                            {
                                Debug.Log("Navigation Quit WO");
                                NorneFen.UI.UIManager.instance.OpenCommonDialog(scene.commonDialogType);
                            }
                            else
                                NorneFen.UI.UIManager.instance.OpenCommonDialog(scene.commonDialogType);
                            break;
                                
                    }
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Unlike GoBack, there is no delay and no history trimming here, and a CommonDialog rule
        /// does nothing yet still returns true.
        /// </summary>
        public bool GoForward()
        {
            foreach (Scene scene in forwardScenes)
            {
                if (SceneManager.GetActiveScene().name == scene.levelName)
                {
                    switch (scene.actionType)
                    {
                        case ActionType.LoadLevel:
                            SceneManager.LoadScene(scene.levelToLoad);
                            break;
                        case ActionType.LoadLevelAsync:
                            LoadSceneAsync(scene.levelToLoad);
                            break;
                        case ActionType.Dialog:
                            NorneFen.Util.Generic.OpenDialog<NorneFen.UI.UIDialogBase>(scene.dialog);
                            break;
                    }
                    return true;
                }

            }

            return false;
        }

        public void LoadSceneAsync(string scene)
        {
            LoadSceneAsync(scene, 0);
        }
        public void LoadSceneAsync(string scene, float delay)
        {
            // When the target is already active, nothing happens: no coroutine runs and no loading
            // UI appears.
            if (SceneManager.GetActiveScene().name == scene)
                return;

            StartCoroutine(ProcessLoadSceneAsync(scene, delay));
        }

        IEnumerator ProcessLoadSceneAsync(string scene, float delay)
        {
            yield return new WaitForSeconds(delay);
            // An assigned loadingDialog takes precedence; otherwise the UI manager's own loading
            // display is used.
            if (loadingDialog)
            {
                NorneFen.Util.Generic.OpenDialog<NorneFen.UI.UIDialogBase>(loadingDialog);
            }
            else
            {
                NorneFen.UI.UIManager.instance.StartLoadingScene();
            }
            // Waits one frame after showing the loading UI before the load begins.
            yield return null;

            AsyncOperation async = SceneManager.LoadSceneAsync(scene);
            // Polls once per frame; this coroutine never closes the loading UI.
            while (!async.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("Loaded Async");
        }

        IEnumerator ProcessLoadScene(string scene, float delay)
        {
            yield return new WaitForSeconds(delay);

            SceneManager.LoadScene(scene);
        }

        /// <summary>
        /// true leaves the list empty; false leaves only the active scene.
        /// </summary>
        public void ClearHistory(bool includeCurrent)
        {
            mLevelHistory.Clear();
            if (!includeCurrent)
            {
                mLevelHistory.Add(SceneManager.GetActiveScene().name);
            }
        }

        public void RemoveHistory(string levelName)
        {
            // Removes the first occurrence and every later entry; an absent name leaves the list
            // unchanged. For example, [A, B, C] with B becomes [A].
            for (int i = 0; i < mLevelHistory.Count; ++i)
            {
                if (mLevelHistory[i] == levelName)
                {
                    mLevelHistory.RemoveRange(i, mLevelHistory.Count - i);
                    break;
                }
            }
        }

        /// <summary>
        /// Truncating before appending keeps names unique. For example, [A, B, C] followed by
        /// loading B gives [A, B]; loading D gives [A, B, C, D].
        /// </summary>
        protected virtual void Handle_LevelWasLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            RemoveHistory(scene.name);
            mLevelHistory.Add(scene.name);
        }
    }
}
