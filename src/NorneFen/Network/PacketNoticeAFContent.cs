/*
 * Asks the server for the content of one notice by NoticeId, as request 0x43 answered by 0x44.
 * Nothing is cached, because OnReceive only accepts, so Id and Content can be read only from the
 * response, for example in the onResponse callback.
 */
namespace NorneFen.Network
{
    using System;
    public class NoticeAFContentRequest : PacketDataBase
    {
        public string NoticeId;
    }

    public class NoticeAFContentResponse : ResponsePacketDataBase
    {
        public string Id;
        public string Content;
    }

    public class PHNoticeAFContent : PacketHandler<NoticeAFContentRequest, NoticeAFContentResponse>
    {
        public static PHNoticeAFContent instance
        {
            get
            {
                return PacketHandler<NoticeAFContentRequest, NoticeAFContentResponse>.instance as PHNoticeAFContent;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x43;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x44;
            }
        }

        public override bool OnReceive(RequestPacketBase<NoticeAFContentRequest, NoticeAFContentResponse> request, ResponsePacketBase<NoticeAFContentRequest, NoticeAFContentResponse> response)
        {
            return true;
        }

        public void RequestNoticeAFContent(string noticeId)
        {
            // Without a callback, this handler keeps the fetched content nowhere.
            this.RequestNoticeAFContent(noticeId, null);
        }

        public void RequestNoticeAFContent(string noticeId, Action<NoticeAFContentRequest, NoticeAFContentResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.NoticeId = noticeId;
            base.network.SendRequest(packet);
        }
    }
}
