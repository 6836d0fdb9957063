using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Teldafen.Utility
{
	public class ImageLoader : MonoBehaviour
	{
		private static	ImageLoader _instance = null;

		private Dictionary<string, Texture2D>	_loadedImages;
		
		public static ImageLoader instance
		{
			get
			{
				if (_instance == null)
				{
					// AddComponent runs Awake at once on an active object, which assigns _instance
					// before the return below.
					if (TeldafenServiceStack.instance != null)
					{
						TeldafenServiceStack.instance.gameObject.AddComponent<ImageLoader>();
					}
					else
					{
						GameObject container = new GameObject("ImageLoader");
						// The standalone loader is kept across scene loads.
						DontDestroyOnLoad(container);
						container.AddComponent<ImageLoader>();
					}
				}
					
				return _instance;
			}
		}
		
		protected void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				// Removes only the duplicate component, not its GameObject. The return skips
				// creating a cache for it.
				Destroy (this);
				
				Debug.LogWarning("Attempted to initialize second ImageLoader, copy destroyed");
				return;
			}
			
			_loadedImages = new Dictionary<string, Texture2D>();
		}
		
		/// <summary>
		/// Loads the Image from the url into texture2D object.
		/// </summary>
		/// <returns>The texture the image found at url is loaded into.</returns>
		/// <param name="url">URL.</param>
		/// <param name="tempTexture">Temp texture.</param>
		public Texture2D LoadImage(string url, Texture2D tempTexture)
		{
			// is this url already being loaded or already cached?
			if (_loadedImages.ContainsKey(url))
			{
				// A url is cached on its first request, so later calls get the same texture
				// whether its download is pending, done or failed.
				return _loadedImages[url];
			}
			
			Texture2D retTex = null;
			
			if (tempTexture != null)
			{
				// copy your incoming texture so you can use a shared texture with multiple results
				Color[] pix = tempTexture.GetPixels();
				// The copy lets one placeholder serve many urls, since the download never writes
				// into the caller's texture.
				retTex = new Texture2D(tempTexture.width, tempTexture.height);
				retTex.SetPixels(pix);
				retTex.Apply();
			}
			else
			{
				// Without a placeholder, a texture of its own (the download must not overwrite the shared white texture).
				retTex = new Texture2D(2, 2);
			}
			
			StartCoroutine(LoadImageCoroutine(url, retTex));
		
			_loadedImages.Add(url, retTex);
			
			return retTex;
		}
		
		#region Coroutines
		/// <summary>
		/// Loads the Image from the url into texture2D object in a Coroutine (or called Co-programe)
		/// </summary>
		/// <returns>The image coroutine.</returns>
		/// <param name="url">URL of image to load.</param>
		/// <param name="texture">Target Texture2D object to load image into</param>
		private IEnumerator LoadImageCoroutine(string url, Texture2D texture)
		{
			
			WWW www = new WWW(url);
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				// Unity resizes the texture to the downloaded image's size.
				www.LoadImageIntoTexture(texture);
			}
			else
			{
				// On error the placeholder content is kept. The failure is only logged.
				Debug.LogError (string.Format("Could not load Texture from {0} because {1}", url, www.error));
			}
		}
		#endregion // Coroutines
	}
}
