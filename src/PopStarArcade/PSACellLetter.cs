using System.Collections;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The letter shown on a letter cell. It flies in from where it was made, and once opened it flies
	/// to the letter's slot, lights the slot and goes away.
	/// </summary>
	public class PSACellLetter : MonoBehaviour
	{
		public UILabel label;
		public float flyTime = 0.5f;

		public void Show(char letter)
		{
			label.text = letter.ToString();
		}

		public void PlayMake(Transform from)
		{
			StartCoroutine(ProcessFly(from.position, transform.parent, false));
		}

		public void PlayOpen(Transform target)
		{
			transform.parent = target.parent;
			StartCoroutine(ProcessFly(transform.position, target, true));
		}

		private IEnumerator ProcessFly(Vector3 from, Transform to, bool open)
		{
			for (float elapsed = 0f; elapsed < flyTime; elapsed += Time.deltaTime) {
				transform.position = Vector3.Lerp(from, to.position, elapsed / flyTime);
				yield return null;
			}
			transform.position = to.position;
			if (open) {
				to.gameObject.SetActive(true);
				Destroy(gameObject);
			}
		}
	}
}
