/*
 * Singleton UI manager: it keeps the registered dialog prefabs, a loading-scene overlay, a waiting
 * overlay, and a per-URL texture cache shared by UITexture widgets and callbacks. LoadTexture
 * creates or reuses a UrlTexture entry, binds the widget and callback to it through two reverse
 * dictionaries, and starts one download coroutine per URL. ProcessLoadTexture then fills the
 * waiting widgets, removes the spinners and fires the callbacks. Update handles Escape, spins the
 * spinners and drops cache entries left without widgets for releaseTextureSeconds. StartWaiting
 * and EndWaiting track open wait ids and keep the waiting dialog up until none remain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using NorneFen.Util;

namespace NorneFen.UI
{
	public class UIManager : ManagerBase<UIManager>
	{
		/// <summary>
		/// Cache entry for one URL: the downloaded texture, its load state, and the widgets and
		/// callbacks waiting for it.
		/// </summary>
		[Serializable]
		public class UrlTexture
		{
			public string url;
			/// <summary>
			/// Seconds this entry has had no widgets listed; Update removes the entry once this
			/// reaches releaseTextureSeconds, and LoadTexture resets it to zero.
			/// </summary>
			public float emptyElapsed = 0f;
			public Texture texture;
			/// <summary>
			/// loading is true while the download coroutine runs; loaded turns true when it
			/// finishes, and from then on LoadTexture serves the texture at once.
			/// </summary>
			public bool loading = false;
			public bool loaded = false;
			/// <summary>
			/// Widgets that receive the texture when it arrives; the list is cleared after the
			/// download.
			/// </summary>
			public List<UITexture> textures = new List<UITexture>();
			/// <summary>
			/// Spinner widgets created as children of waiting widgets; Update rotates them and the
			/// download coroutine destroys them.
			/// </summary>
			public List<UITexture> loadingTextures = new List<UITexture>();
			public EventDelegates1<Texture> onLoaded = new EventDelegates1<Texture>();
		}

		public List<UIButtonSprite> buttonSprites = new List<UIButtonSprite>();
		/// <summary>
		/// Spinner rotation in degrees per second about z; at 180 a spinner turns half a revolution
		/// each second.
		/// </summary>
		public float loadingRotationSpeed = 180f;
		/// <summary>
		/// Seconds an entry with no widgets is kept before Update drops it; 1800 is thirty minutes.
		/// </summary>
		public float releaseTextureSeconds = 1800f;
		/// <summary>
		/// UIManagerBase indexes this list by enum value, so its order matters;
		/// RebuildDialogPrefabs lays it out to match.
		/// </summary>
		public List<UIDialogData> dialogPrefabs = new List<UIDialogData>();
		public List<UISceneConfig> sceneConfigs = new List<UISceneConfig>();
		public int dialogLayer = 15;

		public UIDialogBase loadingSceneDialog = null;
		/// <summary>
		/// The open loading-scene dialog instance, as opposed to the prefab above; a live value
		/// means one is already shown.
		/// </summary>
		protected UIDialogBase mLoadingSceneDialog = null;

		public UIDlgWaiting waitingDialog = null;
		/// <summary>
		/// The open waiting dialog instance; a live value means the overlay is up.
		/// </summary>
		protected UIDlgWaiting mWaitingDialog = null;

		public Texture loadingTexture;
		protected Dictionary<string, UrlTexture> mUrlTextures = new Dictionary<string, UrlTexture>();
		/// <summary>
		/// Reverse maps from a widget or callback to the URL it waits on, so CancelLoadTexture can
		/// find its entry without a search.
		/// </summary>
		private Dictionary<UITexture, string> mTextureDict = new Dictionary<UITexture, string>();
		private Dictionary<Action<Texture>, string> mCallbackDict = new Dictionary<Action<Texture>, string>();

		/// <summary>
		/// Ids of callers currently waiting; the waiting dialog stays open while this set is
		/// non-empty, and a repeated id counts once.
		/// </summary>
		private HashSet<string> mWaitingIds = new HashSet<string>();

		/// <summary>
		/// Maps a name to the component type that OpenCommonDialog(string) adds to the common
		/// dialog.
		/// </summary>
		public Dictionary<string, Type> mCommonDialogs = new Dictionary<string, Type>();

		public bool isWaiting
		{
			get
			{
				return mWaitingIds.Count != 0;
			}
		}

		public virtual void RebuildDialogPrefabs(){}

		/// <summary>
		/// Hooks for subclasses; here they return null, so OpenCommonDialog(string) logs an
		/// exception and fails unless the parameterless overload is overridden.
		/// </summary>
		public virtual UIDlgCommon OpenCommonDialog(){ return null; }
		public virtual UIDlgCommon OpenErrorDialog(){ return null; }

		private UIRoot mUIRoot;
		/// <summary>
		/// The scene's UIRoot, searched for again whenever the cached one has been destroyed
		/// (Unity's null test on components).
		/// </summary>
		public UIRoot uiRoot
		{
			get
			{
				if(!mUIRoot) RefreshUIRoot();
				return mUIRoot;
			}
		}

		public float editorLoadingDelay = 2f;

		/// <summary>
		/// Awake caches the UI root and logs each registered dialog as type/prefab name(component
		/// class), skipping empty slots.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			RefreshUIRoot();
			
			string str = string.Empty;
			foreach(UIDialogData data in dialogPrefabs)
			{
				if(data == null || !data.dialog) continue;
				str += "\n" + data.dialogType + "/" + data.dialog.name + "(" + data.dialog.GetType().ToString() + ")";
			}
			Logger.Log("UIManager.Awake() " + dialogPrefabs.Count + " dialogs registered" + str);
		}

		void Start()
		{
			// Subscribing here lets Handle_LevelWasLoaded close the loading dialog and re-find the
			// UI root after each scene load.
			UnityEngine.SceneManagement.SceneManager.sceneLoaded += Handle_LevelWasLoaded;
		}

		protected virtual void Update()
		{
			// Escape first clears every wait and closes the waiting dialog; only when no waiting
			// dialog is open does it close the top dialog.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(mWaitingDialog)
				{
					EndWaiting(string.Empty);
				}
				else
				{
					UIDialogBase topDialog = Generic.topDialog;
					// The openedTime check skips a dialog opened in this same frame, so the press
					// that opened it cannot also close it; dialogs with closeOnEscape false stay
					// open.
					if(topDialog && topDialog.openedTime != Time.time && topDialog.closeOnEscape)
					{
						topDialog.CloseDialog();
						topDialog = Generic.topDialog;
					}
				}
			}

			// For each cache entry: prune destroyed widgets, age entries that have no widgets, and
			// spin the spinners.
			foreach(var item in mUrlTextures)
			{
				for(int ii = 0; ii < item.Value.textures.Count; ii++)
				{
					if(item.Value.textures[ii] == null)
					{
						// ii-- makes the loop revisit the index that the next item shifts into
						// after RemoveAt.
						item.Value.textures.RemoveAt(ii--);
					}
				}
				
				if(item.Value.textures.Count == 0)
				{
					item.Value.emptyElapsed += Time.deltaTime;
					if(item.Value.emptyElapsed >= releaseTextureSeconds)
					{
						mUrlTextures.Remove(item.Key);
						// Removing an entry invalidates the dictionary enumerator, so the loop
						// stops here; at most one entry is released per frame, and the rest are
						// checked on the next frame.
						break;
					}
				}
				
				for(int ii = 0; ii < item.Value.loadingTextures.Count; ii++)
				{
					UITexture texture = item.Value.loadingTextures[ii];
					if(texture == null)
					{
						item.Value.loadingTextures.RemoveAt(ii--);
						continue;
					}
					
					// Pre-multiplying by a z rotation of speed × deltaTime turns the spinner about
					// its local z axis at a frame-rate independent rate; at 180 and 60 fps that is
					// 3 degrees per frame.
					texture.transform.localRotation = Quaternion.Euler(0f, 0f, loadingRotationSpeed * Time.deltaTime) * texture.transform.localRotation;
				}
			}
		}

		/// <summary>
		/// Picks the first UIRoot that is not part of a dialog; when none qualifies, the previous
		/// value is kept.
		/// </summary>
		public void RefreshUIRoot()
		{
			UIRoot[] roots = FindObjectsOfType<UIRoot>();
			foreach(var root in roots)
			{
				if(root.GetComponent<UIDialogBase>())
				{
					continue;
				}

				mUIRoot = root;
				break;
			}
		}

		/// <summary>
		/// Returns the sprite name mapped to name in buttonSprites, with the first match winning,
		/// or name itself when there is no mapping.
		/// </summary>
		public string GetSpriteName(string name)
		{
			foreach(var item in buttonSprites)
			{
				if(item.name == name)
				{
					return item.spriteName;
				}
			}

			return name;
		}

		/// <summary>
		/// Detaches a widget and a callback from the URL each was waiting on, using the reverse
		/// maps; either argument may be null. Whatever texture the widget already shows is left as
		/// is.
		/// </summary>
		public void CancelLoadTexture(UITexture texture, Action<Texture> onLoaded)
		{
			string url = null;

			UrlTexture urlTexture = null;
			if(texture && mTextureDict.TryGetValue(texture, out url) && mUrlTextures.TryGetValue(url, out urlTexture))
			{
				mTextureDict.Remove(texture);
				urlTexture.textures.Remove(texture);
			}

			if(onLoaded != null && mCallbackDict.TryGetValue(onLoaded, out url) && mUrlTextures.TryGetValue(url, out urlTexture))
			{
				mCallbackDict.Remove(onLoaded);
				urlTexture.onLoaded.Remove(onLoaded);
			}
		}

		/// <summary>
		/// Shows the URL's texture on the widget and/or passes it to onLoaded; a null or empty url
		/// does nothing. A loaded entry is applied at once. Otherwise the widget and callback are
		/// queued, a download starts if none is running, and the widget gets a spinner child.
		/// </summary>
		public void LoadTexture(string url, UITexture texture, Action<Texture> onLoaded)
		{
			if(string.IsNullOrEmpty(url)) return;
			// Clearing any earlier binding first means a widget or callback that switches to a new
			// URL is no longer served by the old download.
			CancelLoadTexture(texture, onLoaded);

			UrlTexture urlTexture;
			if(!mUrlTextures.TryGetValue(url, out urlTexture))
			{
				urlTexture = new UrlTexture();
				urlTexture.url = url;
				mUrlTextures.Add(url, urlTexture);
			}
			// Every request keeps the entry alive by restarting its empty-time count.
			urlTexture.emptyElapsed = 0f;

			if(urlTexture.loaded)
			{
				if(texture)
				{
					texture.mainTexture = urlTexture.texture;
				}
				if(onLoaded != null)
				{
					onLoaded(urlTexture.texture);
				}
			}
			else
			{
				if(texture)
				{
					mTextureDict.Add(texture, url);
					urlTexture.textures.Add(texture);
					UITexture find = urlTexture.loadingTextures.Find(delegate(UITexture x){ return x != null && x.transform.parent == texture.transform; });
					// A widget that already shows this URL's spinner gets no second one: setting it to
					// null here suppresses one.
					if(find != null) texture = null;
				}
				if(onLoaded != null)
				{
					mCallbackDict.Add(onLoaded, url);
					urlTexture.onLoaded.Add(onLoaded);
				}

				// One coroutine runs per URL; later requests for a URL already in flight only join
				// its lists.
				if(!urlTexture.loading)
				{
					StartCoroutine(ProcessLoadTexture(urlTexture));
				}

				if(texture && loadingTexture)
				{
					GameObject childObj = new GameObject("Texture (Loading)");
					Transform childTransform = childObj.transform;
					UITexture childTexture = childObj.AddComponent<UITexture>();

					childTransform.parent = texture.transform;
					childTransform.localScale = new Vector3(1f, 1f, 1f);
					childTransform.localPosition = Vector3.zero;
					// The spinner is a square whose side is min(width, height), so a 200 by 120
					// widget gets a 120 by 120 spinner, drawn one depth above the widget.
					childTexture.width = texture.width < texture.height ? texture.width : texture.height;
					childTexture.height = texture.width < texture.height ? texture.width : texture.height;
					childTexture.depth = texture.depth + 1;
					childTexture.mainTexture = loadingTexture;

					urlTexture.loadingTextures.Add(childTexture);
				}
			}
		}

		/// <summary>
		/// Downloads the URL with WWW, then hands the result to every waiting widget and callback
		/// and empties the lists, so the entry holds only the texture.
		/// </summary>
		protected IEnumerator ProcessLoadTexture(UrlTexture urlTexture)
		{
			urlTexture.loading = true;

			using(WWW www = new WWW(urlTexture.url))
			{
				yield return www;
				urlTexture.texture = www.texture;
				// Marked loaded even when the download failed, so the entry is not fetched again until
				// it expires; marked before the callbacks, so one that asks for the URL again is served
				// at once.
				urlTexture.loaded = true;
				foreach(UITexture texture in urlTexture.textures)
				{
					if(!texture) continue;
					mTextureDict.Remove(texture);
					// Clearing the material lets the widget draw with mainTexture.
					texture.material = null;
					texture.mainTexture = urlTexture.texture;
				}
				foreach(UITexture texture in urlTexture.loadingTextures)
				{
					Destroy(texture.gameObject);
				}
				urlTexture.loadingTextures.Clear();
                // Callbacks are removed from the reverse map before they run, so the map keeps no
                // entries for lists that are cleared below.
                foreach (Action<Texture> callback in urlTexture.onLoaded.delegates)
                {
                    if (callback != null)
                    {
                        mCallbackDict.Remove(callback);
                    }
                }
				urlTexture.onLoaded.Invoke(urlTexture.texture);
				urlTexture.textures.Clear();
				urlTexture.onLoaded.Clear();
			}

			// Set after the using block, so the flag stays true until all callbacks have run.
			urlTexture.loading = false;
		}

		/// <summary>
		/// Opens the common dialog and adds the component type registered under commonType. It logs
		/// an exception and returns null if the name is unknown, the type is not a MonoBehaviour,
		/// or the base dialog could not be opened.
		/// </summary>
		public UIDlgCommon OpenCommonDialog(string commonType)
		{
			Type type = null;
			if(!mCommonDialogs.TryGetValue(commonType, out type))
			{
				Logger.LogException(new System.Exception("UIManager.OpenCommonDialog() error : no such type " + commonType + " !!!"));
				return null;
			}

			if(!type.IsSubclassOf(typeof(MonoBehaviour)))
			{
				Logger.LogException(new System.Exception("UIManager.OpenCommonDialog() error : type '" + type.ToString() + "' is not sub class of MonoBehaviour !!!"));
				return null;
			}

			UIDlgCommon common = OpenCommonDialog();
			if(!common)
			{
				Logger.LogException(new System.Exception("UIManager.OpenCommonDialog(int) error : OpenCommonDialog() returns null !!!"));
				return null;
			}

			common.gameObject.AddComponent(type);
			return common;
		}

		public void CloseAllDialogs()
		{
			NorneFen.Util.Generic.CloseAllDialogs();
		}

		/// <summary>
		/// Opens the loading-scene overlay unless no prefab is set or one is already open;
		/// DontDestroyOnLoad keeps it through the scene change.
		/// </summary>
		public void StartLoadingScene()
		{
			if(!loadingSceneDialog) return;
			if(mLoadingSceneDialog) return;

			mLoadingSceneDialog = NorneFen.Util.Generic.OpenDialog<UIDialogBase>(loadingSceneDialog);
			DontDestroyOnLoad(mLoadingSceneDialog.gameObject);
		}

		public void EndLoadingScene()
		{
			StartCoroutine(ProcessEndLoadingScene());
		}

		/// <summary>
		/// The overlay closes on the frame after the call; if it was already closed or destroyed by
		/// then, nothing happens.
		/// </summary>
		private IEnumerator ProcessEndLoadingScene()
		{
			yield return null;

			if(!mLoadingSceneDialog) yield break;

			mLoadingSceneDialog.CloseDialog();
			mLoadingSceneDialog = null;
		}

		/// <summary>
		/// Registers waitId. For the first outstanding id it turns cameras off through
		/// Generic.EnableCameras(false) and opens the waiting dialog, which is kept across scene
		/// loads. Without a waitingDialog prefab the id is not recorded at all.
		/// </summary>
		public void StartWaiting(string waitId)
		{
			if(!waitingDialog) return;

			mWaitingIds.Add(waitId);
			if(mWaitingDialog) return;

			Generic.EnableCameras(false);

			mWaitingDialog = NorneFen.Util.Generic.OpenDialog<UIDlgWaiting>(waitingDialog);
			DontDestroyOnLoad(mWaitingDialog.gameObject);
		}

		/// <summary>
		/// Removes waitId, or every id when it is null or empty. When none remain, it closes the
		/// waiting dialog and turns the UICamera back on: only on the top dialog and its
		/// sub-cameras if a dialog is open, otherwise for all cameras through
		/// Generic.EnableCameras(true).
		/// </summary>
		public void EndWaiting(string waitId)
		{
			if(string.IsNullOrEmpty(waitId))
			{
				mWaitingIds.Clear();
			}
			else
			{
				mWaitingIds.Remove(waitId);
			}

			if(mWaitingIds.Count != 0) return;
			if(!mWaitingDialog) return;

			mWaitingDialog.CloseDialog();
			mWaitingDialog = null;

			if(Generic.topDialog)
			{
				UICamera camera = Generic.topDialog.GetComponent<UICamera>();
				if(camera) camera.enabled = true;

				foreach(Camera cam in Generic.topDialog.subCameras)
				{
					UICamera subCamera = cam.GetComponent<UICamera>();
					if(subCamera) subCamera.enabled = true;
				}
			}
			else
			{
				Generic.EnableCameras(true);
			}
		}

		/// <summary>
		/// Closes the loading overlay after a scene load unless that scene's config says otherwise;
		/// when several configs share a scene name, the last one wins. The UI root is then re-found
		/// for the new scene.
		/// </summary>
		protected virtual void Handle_LevelWasLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
		{
			bool closeLoadingOnLoaded = true;

			for(int ii = 0; ii < sceneConfigs.Count; ii++)
			{
				if(sceneConfigs[ii].sceneName == scene.name)
				{
					closeLoadingOnLoaded = sceneConfigs[ii].closeLoadingOnLoaded;
				}
			}

			if(closeLoadingOnLoaded) EndLoadingScene();
			RefreshUIRoot();
		}
	}
}
