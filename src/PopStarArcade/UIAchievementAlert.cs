using System;
using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The alert of an unlocked achievement, shown for duration and hidden over hideDuration. Showing the
	/// achievement belongs to the missions issue; here the members GameFXManager sets and reads.
	/// </summary>
	public class UIAchievementAlert : MonoBehaviour
	{
		public float duration = 3f;
		public float hideDuration = 0.5f;

		[NonSerialized] public MissionData achievement;
	}
}
