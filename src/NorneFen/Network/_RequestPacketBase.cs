using System.Collections.Generic;

namespace NorneFen.Network
{
    /// <summary>
    /// A request on its way: type, id, handler and the responses it got.
    /// </summary>
    public abstract class _RequestPacketBase
    {
        public int packetType;
        public int packetId;
        public PacketHandlerBase handler;
        public List<_ResponsePacketBase> responses = new List<_ResponsePacketBase>();

        public abstract PacketDataBase packetDataBase { get; }

        /// <summary>
        /// The request expired unanswered: the caller gets an empty response with TIMEOUT.
        /// </summary>
        public void InvokeDelegates()
        {
            InvokeDelegates(ErrorCode.TIMEOUT, "Time Out");
        }

        /// <summary>
        /// Hands the caller an empty response carrying the error.
        /// </summary>
        public abstract void InvokeDelegates(ErrorCode errorCode, string errorString);
    }
}
