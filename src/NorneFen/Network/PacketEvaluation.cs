/*
 * Sends a named evaluation value of a given type, as request 0x35 answered by 0x36. The reply has
 * the same fields as an evaluation data reply, so OnReceive stores it in PHEvaluationData's cache,
 * keyed by Name.
 */
namespace NorneFen.Network
{
    using System;

    public class EvaluationRequest : PacketDataBase
    {
        public string Name;
        public int EvalType;
        public float EvalValue;
    }

    public class EvaluationResponse : EvaluationDataResponse
    {
    }

    public class PHEvaluation : PacketHandler<EvaluationRequest, EvaluationResponse>
    {
        public static PHEvaluation instance
        {
            get
            {
                // as yields null if the handler instance registered for this generic type is not a
                // PHEvaluation.
                return PacketHandler<EvaluationRequest, EvaluationResponse>.instance as PHEvaluation;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x35;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x36;
            }
        }

        public override bool OnReceive(RequestPacketBase<EvaluationRequest, EvaluationResponse> request, ResponsePacketBase<EvaluationRequest, EvaluationResponse> response)
        {
            // The reply replaces any cached entry with the same Name.
            PHEvaluationData.instance.SetEvaluationData(response.packetData);
            return true;
        }

        public void RequestEvaluation(string name, int evalType, float evalValue)
        {
            // The overload without a callback sends with a null onResponse.
            this.RequestEvaluation(name, evalType, evalValue, null);
        }

        public void RequestEvaluation(string name, int evalType, float evalValue, Action<EvaluationRequest, EvaluationResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.Name = name;
            packet.packetData.EvalType = evalType;
            packet.packetData.EvalValue = evalValue;
            base.network.SendRequest(packet);
        }
    }
}
