/*
 * A social account as seen by the services, including its friends.
 */
using UnityEngine;

namespace Teldafen.Services
{
	public interface ISocialUser
	{
		string userID { get; }
		string name { get; }
		ISocialUser[] friends { get; }
		Texture2D icon { get; }
	}
}
