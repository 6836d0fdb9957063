using System;

namespace NorneFen.Network
{
    /// <summary>
    /// Base of every response payload: the result of the exchange, kept out of the JSON.
    /// </summary>
    public class ResponsePacketDataBase : PacketDataBase
    {
        [NonSerialized] public ErrorCode errorCode = ErrorCode.OK;
        [NonSerialized] public string errorString = string.Empty;
    }
}
