using System;
using UnityEngine;

namespace NorneFen.FX
{
	/// <summary>
	/// An effect with a second particle system; callers wait pendingDelay before going on.
	/// </summary>
	[Serializable]
	public class GameFX2 : GameFX
	{
		public ParticleSystem particleSystem2;
		public Transform psParent2;
		public UIPanel psPanel2;
		public float pendingDelay = 1f;
	}
}
