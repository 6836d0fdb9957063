/*
 * A social login service: Login hands the service, user and success flag to its callback; the
 * other requests also answer through callbacks.
 */
using UnityEngine;

namespace Teldafen.Services
{
	public interface ISocialService
	{
		ISocialUser localUser { get; }
		bool isLoggedIn { get; }
		void Login(LoginCallback callback);
		void Logout();
		void RequestUsersInfo(string[] userIDs, UsersCallback callback);
		void AppInvite(System.Action<bool> callback);
		void ShareImage(Texture2D texture, string message, System.Action<bool> callback);
	}
}
