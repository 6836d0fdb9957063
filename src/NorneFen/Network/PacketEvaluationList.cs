/*
 * Requests a list of evaluations of one type, passing Order, Start and Count to the server as
 * given, as request 0x39 answered by 0x3a. Each returned entry is stored in PHEvaluationData's
 * cache by Name, so a list reply updates the same entries that single lookups do.
 */
namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;

    public class EvaluationListRequest : PacketDataBase
    {
        public int EvalType;
        public int Order;
        public int Start;
        public int Count;
    }

    public class EvaluationListResponse : ResponsePacketDataBase
    {
        public List<EvaluationDataResponse> Datas;
    }

    public class PHEvaluationList : PacketHandler<EvaluationListRequest, EvaluationListResponse>
    {
        public static PHEvaluationList instance
        {
            get
            {
                return PacketHandler<EvaluationListRequest, EvaluationListResponse>.instance as PHEvaluationList;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x39;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x3a;
            }
        }

        public override bool OnReceive(RequestPacketBase<EvaluationListRequest, EvaluationListResponse> request, ResponsePacketBase<EvaluationListRequest, EvaluationListResponse> response)
        {
            // A reply without Datas is accepted and changes nothing. Entries that share a Name
            // overwrite each other in list order, so the last one stays.
            if (response.packetData.Datas != null)
            {
                foreach (EvaluationDataResponse data in response.packetData.Datas)
                {
                    PHEvaluationData.instance.SetEvaluationData(data);
                }
            }
            return true;
        }

        public void RequestEvaluationList(int evalType, int order, int start, int count)
        {
            // Sends with no callback.
            this.RequestEvaluationList(evalType, order, start, count, null);
        }

        public void RequestEvaluationList(int evalType, int order, int start, int count, Action<EvaluationListRequest, EvaluationListResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.EvalType = evalType;
            packet.packetData.Order = order;
            packet.packetData.Start = start;
            packet.packetData.Count = count;
            base.network.SendRequest(packet);
        }
    }
}
