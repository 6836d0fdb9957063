/*
 * Defines the notice-list exchange on packet types 0x41/0x42: the request asks for Count notices
 * starting at sequence NoticeSeq, and the response carries them as NoticeData.
 */
namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;
    using NorneFen.Notice;

    /// <summary>
    /// A page of notices, newest first, from sequence NoticeSeq down (0 means from the newest).
    /// </summary>
    public class NoticeListRequest : PacketDataBase
    {
        public int NoticeSeq;
        public int Count;
    }

    public class NoticeListResponse : ResponsePacketDataBase
    {
        /// <summary>
        /// May be null. The handler does not override OnReceive, so the list reaches only the
        /// request's callback.
        /// </summary>
        public List<NoticeData> Notices;
    }

    public class PHNoticeList : PacketHandler<NoticeListRequest, NoticeListResponse>
    {
        public static new PHNoticeList instance
        {
            get
            {
                return PacketHandler<NoticeListRequest, NoticeListResponse>.instance as PHNoticeList;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x41;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x42;
            }
        }

        public void RequestNoticeList(int noticeSeq, int count, Action<NoticeListRequest, NoticeListResponse> onResponse)
        {
            // The callback is the page's only consumer; with a null callback the page is
            // discarded.
            var packet = base.NewRequest(onResponse);
            packet.packetData.NoticeSeq = noticeSeq;
            packet.packetData.Count = count;
            base.network.SendRequest(packet);
        }
    }
}
