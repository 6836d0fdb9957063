using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PopStarArcade;

namespace NorneFen.GGame
{
	/// <summary>
	/// Flying "+score" label: once shown it moves to target over moveTime, then credits its score to
	/// the game's score and goes away.
	/// </summary>
	public class GameCellScore : MonoBehaviour
	{
		private static List<GameCellScore> sInstances = new List<GameCellScore>();

		public UILabel labelScore;
		public Transform target;
		public float moveTime = 0.5f;

		[System.NonSerialized] public GameCell popCell;
		private int mScore;

		public static int instanceCount
		{
			get { return sInstances.Count; }
		}

		public int score
		{
			get { return mScore; }
			set
			{
				mScore = value;
				if (labelScore)
					labelScore.text = "+" + mScore;
			}
		}

		/// <summary>
		/// Lands every flying label at once.
		/// </summary>
		public static void ClearInstances()
		{
			foreach (var instance in sInstances.ToArray())
				instance.Land();
		}

		private void OnEnable()
		{
			sInstances.Add(this);
			StartCoroutine(ProcessMove());
		}

		private void OnDisable()
		{
			sInstances.Remove(this);
		}

		private IEnumerator ProcessMove()
		{
			Vector3 from = transform.position;
			float elapsed = 0f;

			while (elapsed < moveTime) {
				yield return null;
				elapsed += Time.deltaTime;
				if (target)
					transform.position = Vector3.Lerp(from, target.position, elapsed / moveTime);
			}
			Land();
		}

		private void Land()
		{
			if (!sInstances.Remove(this))
				return;
			if (PSALogic.instance && PSALogic.instance.gameFactors)
				PSALogic.instance.gameFactors.AddScore(mScore, PSAScoreType.Pop, false);
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
