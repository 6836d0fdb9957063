using UnityEngine;

namespace PopStarArcade
{
	/// <summary>
	/// The letter shown on a letter cell. Opening it belongs to the letters issue.
	/// </summary>
	public class PSACellLetter : MonoBehaviour
	{
		public void PlayOpen(Transform target)
		{
		}
	}
}
