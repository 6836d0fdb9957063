/*
 * Generic base for one request/response exchange: it builds typed request packets tied to itself,
 * creates empty typed responses for incoming data, and casts them back to dispatch them to
 * OnReceive.
 */
using System;

namespace NorneFen.Network
{
    public abstract class PacketHandler<TReq, TRes> : PacketHandlerBase where TReq : PacketDataBase, new() where TRes : ResponsePacketDataBase, new()
    {
        public static PacketHandler<TReq, TRes> instance;

        protected PacketHandler()
        {
            // Each construction overwrites the static, so instance returns the last handler built
            // for a TReq/TRes pair; subclasses expose it under their own type by casting.
            instance = this;
        }

        public RequestPacketBase<TReq, TRes> NewRequest(Action<TReq, TRes> onResponse)
        {
            var request = new RequestPacketBase<TReq, TRes>();
            request.packetType = requestPacketType;
            // Takes a fresh id from the network; a response's packetId reads it back from its
            // request.
            request.packetId = network.newPacketId;
            request.handler = this;
            request.onResponse = onResponse;
            return request;
        }

        public override _ResponsePacketBase NewResponse()
        {
            var response = new ResponsePacketBase<TReq, TRes>();
            response.handler = this;
            return response;
        }

        public override bool ReceiveResponse(_ResponsePacketBase response)
        {
            // Throws InvalidCastException if the response or its request belongs to another type
            // pair.
            return OnReceive((RequestPacketBase<TReq, TRes>)response.request, (ResponsePacketBase<TReq, TRes>)response);
        }

        /// <summary>
        /// The default accepts every response; overrides return false to reject one.
        /// </summary>
        public virtual bool OnReceive(RequestPacketBase<TReq, TRes> request, ResponsePacketBase<TReq, TRes> response)
        {
            return true;
        }
    }
}
