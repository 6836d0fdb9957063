using System;
using System.Collections;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The alert of an unlocked achievement: its text with the level's target, shown for duration and
	/// faded out over hideDuration.
	/// </summary>
	public class UIAchievementAlert : MonoBehaviour
	{
		public UILabel labelTitle;
		public float duration = 3f;
		public float hideDuration = 0.5f;

		[NonSerialized] public MissionData achievement;

		private void OnEnable()
		{
			StartCoroutine(ProcessShow());
		}

		private IEnumerator ProcessShow()
		{
			labelTitle.text = string.Format(achievement.title, achievement.missionLevels[achievement.level - 1].targetValue);
			labelTitle.alpha = 1f;
			yield return new WaitForSeconds(duration);
			for (float elapsed = 0f; elapsed < hideDuration; elapsed += Time.deltaTime) {
				labelTitle.alpha = 1f - elapsed / hideDuration;
				yield return null;
			}
		}
	}
}
