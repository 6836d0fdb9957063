using UnityEngine;

namespace NorneFen.FX
{
	/// <summary>
	/// Scene object that runs the effects' timing (GameFX.Play(host) runs its coroutines on it).
	/// </summary>
	public class FXManager : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}
	}
}
