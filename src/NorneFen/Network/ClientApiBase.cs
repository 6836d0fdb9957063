/*
 * Defines the abstract transport that a game-server client implements: subclasses log in, log out
 * and send requests, then report results back through protected helpers that forward to the
 * NetworkManager singleton. Each helper reads ManagerLogic<NetworkManager, ClientStatus>.instance
 * at the moment it is called, so that manager must have woken before any of them runs.
 */
using UnityEngine;

namespace NorneFen.Network
{
    /// <summary>
    /// A transport to the game server, chosen by clientType on the NetworkManager; it reports
    /// login, logout and responses back to the manager.
    /// </summary>
    public abstract class ClientApi : MonoBehaviour
    {
        public bool ignoreDownload;

        public abstract string clientType { get; }

        public virtual bool isDummy { get { return false; } }

        protected string mGameName
        {
            // Unity's bool test on the AppManager instance gives an empty name when it is missing
            // or destroyed.
            get { return ManagerBase<AppManager>.instance ? ManagerBase<AppManager>.instance.appName : string.Empty; }
        }

        public abstract void LogIn();
        public abstract void LogOut();
        public abstract void SendRequest(_RequestPacketBase request);

        protected void OnLoggedIn()
        {
            ManagerLogic<NetworkManager, ClientStatus>.instance.OnLoggedIn();
        }

        protected void OnLoggedOut()
        {
            ManagerLogic<NetworkManager, ClientStatus>.instance.OnLoggedOut();
        }

        protected _ResponsePacketBase NewResponsePacket(int responsePacketType, _RequestPacketBase request)
        {
            return ManagerLogic<NetworkManager, ClientStatus>.instance.NewResponsePacket(responsePacketType, request);
        }

        /// <summary>
        /// Returns whatever the NetworkManager's OnReceive decides for this response.
        /// </summary>
        protected bool OnReceive(_ResponsePacketBase response)
        {
            return ManagerLogic<NetworkManager, ClientStatus>.instance.OnReceive(response);
        }
    }
}
