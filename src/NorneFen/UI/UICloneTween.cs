using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	/// <summary>
	/// Plays clones of one of its tween templates, one every interval, e.g. hearts flying in.
	/// </summary>
	public class UICloneTween : MonoBehaviour
	{
		public UITweener[] templates = new UITweener[0];
		public float interval = 0.05f;

		/// <summary>
		/// mode picks the template: 0 the heart, 1 any other item.
		/// </summary>
		public void Play(int count, int mode)
		{
			StartCoroutine(ProcessPlay(count, templates[mode]));
		}

		private IEnumerator ProcessPlay(int count, UITweener template)
		{
			List<GameObject> clones = new List<GameObject>();
			for(int i = 0; i < count; i++)
			{
				UITweener tween = Generic.Instantiate(template);
				tween.gameObject.SetActive(true);
				tween.ResetToBeginning();
				tween.PlayForward();
				clones.Add(tween.gameObject);
				yield return new WaitForSeconds(interval);
			}

			yield return new WaitForSeconds(template.duration);
			foreach(GameObject clone in clones)
			{
				if(clone) Destroy(clone);
			}
		}
	}
}
