/*
 * Sends Name, UserId and EvalType to the server, as request 0x33 answered by 0x34. The reply has
 * no fields of its own, and OnReceive accepts it without touching any cache, so callers see the
 * outcome only through onResponse and the response's error code.
 */
namespace NorneFen.Network
{
    using System;

    public class UploadEvaluationRequest : PacketDataBase
    {
        public string Name;
        public string UserId;
        public int EvalType;
    }

    public class UploadEvaluationResponse : ResponsePacketDataBase
    {
    }

    public class PHUploadEvaluation : PacketHandler<UploadEvaluationRequest, UploadEvaluationResponse>
    {
        public static PHUploadEvaluation instance
        {
            get
            {
                return PacketHandler<UploadEvaluationRequest, UploadEvaluationResponse>.instance as PHUploadEvaluation;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x33;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x34;
            }
        }

        public override bool OnReceive(RequestPacketBase<UploadEvaluationRequest, UploadEvaluationResponse> request, ResponsePacketBase<UploadEvaluationRequest, UploadEvaluationResponse> response)
        {
            return true;
        }

        public void RequestUploadEvaluation(string name, string userId, int evalType)
        {
            // Sends with a null callback, so the caller gets no report of success or failure.
            this.RequestUploadEvaluation(name, userId, evalType, null);
        }

        public void RequestUploadEvaluation(string name, string userId, int evalType, Action<UploadEvaluationRequest, UploadEvaluationResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.Name = name;
            packet.packetData.UserId = userId;
            packet.packetData.EvalType = evalType;
            base.network.SendRequest(packet);
        }
    }
}
