/*
 * Shows or hides its targets together. Start applies defaultShow, and it also runs in the editor
 * because of ExecuteInEditMode.
 */
using UnityEngine;

namespace NorneFen
{
	/// <summary>
	/// Shows or hides its target objects; starts with defaultShow.
	/// </summary>
	[ExecuteInEditMode]
	public class Toggler : MonoBehaviour
	{
		public GameObject[] targets = new GameObject[0];
		public bool defaultShow = true;
		public bool debug;

		protected virtual void Start()
		{
			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
			Toggle(defaultShow);
		}

		public void Toggle(bool show)
		{
			if (debug)
				Logger.Log("Toggler.Toggle (" + name + ") : " + show);
			foreach (GameObject target in targets)
			{
				// Empty or destroyed slots are skipped.
				if (target)
					target.SetActive(show);
			}
		}
	}
}
