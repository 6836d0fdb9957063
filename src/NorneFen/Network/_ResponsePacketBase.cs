namespace NorneFen.Network
{
    /// <summary>
    /// A response with its request; the error code and text live on the payload.
    /// </summary>
    public abstract class _ResponsePacketBase
    {
        public PacketHandlerBase handler;

        public _RequestPacketBase request { get; set; }

        public abstract ResponsePacketDataBase packetDataBase { get; }

        public int packetId { get { return request.packetId; } }

        public ErrorCode errorCode
        {
            get { return packetDataBase.errorCode; }
            set { packetDataBase.errorCode = value; }
        }

        public string errorString
        {
            get { return packetDataBase.errorString; }
            set { packetDataBase.errorString = value; }
        }

        /// <summary>
        /// Hands the request's caller its payload and this response.
        /// </summary>
        public abstract void InvokeDelegates();
    }
}
