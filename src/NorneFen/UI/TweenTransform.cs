using System.Collections;
using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Moves the object by moveBy and scales it to scaleTo times its size over transitionTime;
	/// Begin(false) plays it back. Runs as a coroutine, so subclasses may take Update for themselves.
	/// </summary>
	public class TweenTransform : MonoBehaviour
	{
		public float transitionTime = 1f;
		public Vector3 moveBy = Vector3.zero;
		public Vector3 scaleTo = Vector3.one;

		private Vector3 mFromPosition;
		private Vector3 mFromScale;

		protected virtual void Start()
		{
			mFromPosition = transform.localPosition;
			mFromScale = transform.localScale;
		}

		protected virtual void Update()
		{
		}

		public void Begin(bool forward)
		{
			StopAllCoroutines();
			StartCoroutine(Play(forward));
		}

		private IEnumerator Play(bool forward)
		{
			for(float elapsed = 0f; ; elapsed += Time.deltaTime)
			{
				float t = transitionTime > 0f ? Mathf.Clamp01(elapsed / transitionTime) : 1f;
				if(!forward) t = 1f - t;
				transform.localPosition = mFromPosition + moveBy * t;
				transform.localScale = Vector3.Scale(mFromScale, Vector3.Lerp(Vector3.one, scaleTo, t));
				if(elapsed >= transitionTime) yield break;
				yield return null;
			}
		}
	}
}
