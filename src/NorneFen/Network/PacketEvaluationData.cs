/*
 * Fetches a named evaluation of a given type, as request 0x37 answered by 0x38, and keeps the
 * latest reply per Name in mEvaluationData. SetEvaluationData is also where PHEvaluation and
 * PHEvaluationList store their replies, so for each name the cache holds whichever of the three
 * replies came last.
 */
namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;

    public class EvaluationDataRequest : PacketDataBase
    {
        public string Name;
        public int EvalType;
    }

    public class EvaluationDataResponse : ResponsePacketDataBase
    {
        public string Name;
        public string UserId;
        public int EvalType;
        public float SelfValue;
        public float AverageValue;
        public int Count;
        public DateTime RegDt;
    }

    public class PHEvaluationData : PacketHandler<EvaluationDataRequest, EvaluationDataResponse>
    {
        /// <summary>
        /// Keyed by Name only, so replies for different EvalType or UserId values under one Name
        /// overwrite each other.
        /// </summary>
        protected Dictionary<string, EvaluationDataResponse> mEvaluationData = new Dictionary<string, EvaluationDataResponse>();

        public static PHEvaluationData instance
        {
            get
            {
                return PacketHandler<EvaluationDataRequest, EvaluationDataResponse>.instance as PHEvaluationData;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x37;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x38;
            }
        }

        public override bool OnReceive(RequestPacketBase<EvaluationDataRequest, EvaluationDataResponse> request, ResponsePacketBase<EvaluationDataRequest, EvaluationDataResponse> response)
        {
            this.SetEvaluationData(response.packetData);
            return true;
        }

        public void RequestEvaluationData(string name, int evalType)
        {
            this.RequestEvaluationData(name, evalType, null);
        }

        public void RequestEvaluationData(string name, int evalType, Action<EvaluationDataRequest, EvaluationDataResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.Name = name;
            packet.packetData.EvalType = evalType;
            base.network.SendRequest(packet);
        }

        /// <summary>
        /// Adds or replaces by Name, and the last write wins; a null Name makes the dictionary
        /// throw ArgumentNullException.
        /// </summary>
        public void SetEvaluationData(EvaluationDataResponse response)
        {
            if (this.mEvaluationData.ContainsKey(response.Name))
            {
                this.mEvaluationData[response.Name] = response;
            }
            else
            {
                this.mEvaluationData.Add(response.Name, response);
            }
        }
    }
}
