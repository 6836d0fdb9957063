using System;
using System.Collections;
using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	/// <summary>
	/// Flies a clone of sprite from the source to this object (e.g. a coin counter) over duration.
	/// </summary>
	public class UIFlyTo : MonoBehaviour
	{
		public UISprite sprite;
		public float duration = 0.5f;

		private Transform mSource;
		public Transform source { set { mSource = value; } }

		public static IEnumerator ProcessPlay(UIFlyTo flyTo, string spriteName)
		{
			return ProcessPlay(flyTo, spriteName, null);
		}

		/// <summary>
		/// An empty spriteName keeps the sprite's own; without a source the flight starts where the
		/// sprite is.
		/// </summary>
		public static IEnumerator ProcessPlay(UIFlyTo flyTo, string spriteName, Action<UIFlyTo> onFinished)
		{
			UISprite flying = Generic.Instantiate(flyTo.sprite);
			if(!string.IsNullOrEmpty(spriteName)) flying.spriteName = spriteName;
			flying.gameObject.SetActive(true);

			Transform flyingTransform = flying.transform;
			Vector3 from = flyTo.mSource ? flyTo.mSource.position : flyingTransform.position;
			Vector3 to = flyTo.transform.position;
			for(float elapsed = 0f; elapsed < flyTo.duration; elapsed += Time.deltaTime)
			{
				flyingTransform.position = Vector3.Lerp(from, to, elapsed / flyTo.duration);
				yield return null;
			}

			Destroy(flying.gameObject);
			if(onFinished != null) onFinished(flyTo);
		}
	}
}
