namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;
    using NorneFen.SNS;

    /// <summary>
    /// The player's own stored values; an empty Key asks for all of them.
    /// </summary>
    public class SelfDataRequest : PacketDataBase
    {
        public string Key;
    }

    public class SelfDataResponse : ResponsePacketDataBase
    {
        public Dictionary<string, object> Datas;
    }

    /// <summary>
    /// Keeps the last values received and puts them on the SNS self user, where the network
    /// storage reads them.
    /// </summary>
    public class PHSelfData : PacketHandler<SelfDataRequest, SelfDataResponse>
    {
        public Dictionary<string, DataStorageValue> selfData;

        public static new PHSelfData instance
        {
            get
            {
                return PacketHandler<SelfDataRequest, SelfDataResponse>.instance as PHSelfData;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x0b;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x0c;
            }
        }

        public override bool OnReceive(RequestPacketBase<SelfDataRequest, SelfDataResponse> request, ResponsePacketBase<SelfDataRequest, SelfDataResponse> response)
        {
            // A request for every key replaces what was kept; a single key only updates that key.
            if (string.IsNullOrEmpty(request.packetData.Key) || this.selfData == null)
                this.selfData = new Dictionary<string, DataStorageValue>();
            if (response.packetData.Datas == null)
                return true;
            SNSUser selfUser = ManagerLogic<SNSManager, Status>.instance.selfUser;
            foreach (var pair in response.packetData.Datas)
            {
                var value = new DataStorageValue();
                DataStorageValue.TryParseValue(Convert.ToString(pair.Value), ref value);
                this.selfData[pair.Key] = value;
                if (selfUser != null)
                    selfUser[pair.Key] = value;
            }
            return true;
        }

        public void RequestSelfData(string key)
        {
            this.RequestSelfData(key, null);
        }

        public void RequestSelfData(string key, Action<SelfDataRequest, SelfDataResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.Key = key;
            base.network.SendRequest(packet);
        }
    }
}
