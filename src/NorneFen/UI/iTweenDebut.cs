using System.Collections;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Shows its object by scaling it up from nothing whenever it is enabled or Show is called, and
	/// hides it by scaling it down before deactivating it.
	/// </summary>
	public class iTweenDebut : MonoBehaviour
	{
		public float showTime = 0.3f;
		public float hideDuration = 0.3f;

		private Vector3 mScale;
		private bool mShowing;
		private bool mHiding;

		public bool showing { get { return mShowing; } }
		public bool hiding { get { return mHiding; } }

		void Awake()
		{
			mScale = transform.localScale;
		}

		void OnEnable()
		{
			Show();
		}

		public void Show()
		{
			StopAllCoroutines();
			StartCoroutine(Play(true, showTime));
		}

		public void Hide()
		{
			StopAllCoroutines();
			StartCoroutine(Play(false, hideDuration));
		}

		private IEnumerator Play(bool show, float duration)
		{
			mShowing = show;
			mHiding = !show;
			for(float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
			{
				float t = elapsed / duration;
				transform.localScale = mScale * (show ? t : 1f - t);
				yield return null;
			}

			transform.localScale = mScale;
			mShowing = mHiding = false;
			if(!show) gameObject.SetActive(false);
		}
	}
}
