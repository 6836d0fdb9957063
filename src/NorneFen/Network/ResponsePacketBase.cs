/*
 * Typed response payload; delivery casts the untyped request back and calls its callback with both
 * payloads.
 */
namespace NorneFen.Network
{
    public class ResponsePacketBase<TReq, TRes> : _ResponsePacketBase where TReq : PacketDataBase, new() where TRes : ResponsePacketDataBase, new()
    {
        public TRes packetData = new TRes();

        public override ResponsePacketDataBase packetDataBase { get { return packetData; } }

        public override void InvokeDelegates()
        {
            // Uses as, not a cast: a missing or mismatched request quietly skips the callback.
            var typedRequest = request as RequestPacketBase<TReq, TRes>;
            if (typedRequest != null && typedRequest.onResponse != null)
                typedRequest.onResponse(typedRequest.packetData, packetData);
        }
    }
}
