namespace NorneFen.Network
{
    /// <summary>
    /// One exchange of the protocol; registers itself with the NetworkManager under its response type.
    /// </summary>
    public abstract class PacketHandlerBase
    {
        /// <summary>
        /// A unit is dropped after this many sends; 0 or less keeps it for ever.
        /// </summary>
        public int maxSendCount = 3;

        public abstract int requestPacketType { get; }
        public abstract int responsePacketType { get; }

        public NetworkManager network { get { return ManagerLogic<NetworkManager, ClientStatus>.instance; } }

        protected PacketHandlerBase()
        {
            network.RegisterPacketHandler(this);
        }

        public abstract _ResponsePacketBase NewResponse();

        /// <summary>
        /// True when the handler accepted the response.
        /// </summary>
        public abstract bool ReceiveResponse(_ResponsePacketBase response);
    }
}
