/*
 * Typed request packet that holds the payload and the caller's callback; when the request fails,
 * it answers the callback itself with a new empty response carrying the error.
 */
using System;

namespace NorneFen.Network
{
    public class RequestPacketBase<TReq, TRes> : _RequestPacketBase where TReq : PacketDataBase, new() where TRes : ResponsePacketDataBase, new()
    {
        public TReq packetData = new TReq();
        public Action<TReq, TRes> onResponse;

        public override PacketDataBase packetDataBase { get { return packetData; } }

        public override void InvokeDelegates(ErrorCode errorCode, string errorString)
        {
            // The new TRes has no data fields set, so callers must check errorCode before reading
            // it.
            var response = new TRes();
            response.errorCode = errorCode;
            response.errorString = errorString;
            if (onResponse != null)
                onResponse(packetData, response);
        }
    }
}
