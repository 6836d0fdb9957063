/*
 * On Awake, copies the game type set in the inspector into the game manager.
 */
using UnityEngine;
using NorneFen;

namespace PopStarArcade
{
	public class GameTypeSelector : MonoBehaviour
	{
		public GameType gameType;

		// Use this for initialization
		protected virtual void Awake ()
		{
			GameManager.instance.gameType = gameType;
		}
	}
}
