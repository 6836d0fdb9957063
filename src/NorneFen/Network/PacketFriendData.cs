namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;
    using NorneFen.SNS;

    /// <summary>
    /// The values friends share (access level Friends or Public); an empty Key asks for all.
    /// </summary>
    public class FriendDataRequest : PacketDataBase
    {
        public List<string> FriendIds;
        public string Key;
    }

    /// <summary>
    /// Datas maps each friend id to that friend's key/value object.
    /// </summary>
    public class FriendDataResponse : ResponsePacketDataBase
    {
        public Dictionary<string, object> Datas;
    }

    /// <summary>
    /// Puts each friend's values on that friend's SNSUser, where the rankings read them.
    /// </summary>
    public class PHFriendData : PacketHandler<FriendDataRequest, FriendDataResponse>
    {
        public override int requestPacketType
        {
            get
            {
                return 0x11;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x12;
            }
        }

        public override bool OnReceive(RequestPacketBase<FriendDataRequest, FriendDataResponse> request, ResponsePacketBase<FriendDataRequest, FriendDataResponse> response)
        {
            if (response.packetData.Datas == null)
                return true;
            foreach (var friendData in response.packetData.Datas)
            {
                SNSUser friend = ManagerLogic<SNSManager, Status>.instance.GetFriend(friendData.Key);
                var datas = friendData.Value as Dictionary<string, object>;
                if (friend == null || datas == null)
                    continue;
                foreach (var pair in datas)
                {
                    var value = new DataStorageValue();
                    DataStorageValue.TryParseValue(Convert.ToString(pair.Value), ref value);
                    friend[pair.Key] = value;
                }
            }
            return true;
        }

        public void RequestFriendData(List<string> friendIds, string key, Action<FriendDataRequest, FriendDataResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.FriendIds = friendIds;
            packet.packetData.Key = key;
            base.network.SendRequest(packet);
        }
    }
}
