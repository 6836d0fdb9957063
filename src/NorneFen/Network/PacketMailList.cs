/*
 * Defines the mail-list exchange that MailManager starts when login reaches DownloadingServer. The
 * request carries the expiry window in days, and the response lists each mail's sender, status and
 * content as raw fields, which MailManager turns into MailData.
 */
namespace NorneFen.Network
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The player's mails that are neither deleted nor older than ExpirationDay days.
    /// </summary>
    public class MailListRequest : PacketDataBase
    {
        public int ExpirationDay;
    }

    public class MailListData
    {
        public string Guid;
        public string SenderId;
        /// <summary>
        /// MailUserType as int; CustomerService senders map to the SNS system user.
        /// </summary>
        public int SenderType;
        public DateTime SentTime;
        /// <summary>
        /// MailStatus as int, which MailManager casts directly.
        /// </summary>
        public int Status;
        public string ContentType;
        public string ContentValue;
    }

    public class MailListResponse : ResponsePacketDataBase
    {
        /// <summary>
        /// May be null; MailManager then keeps its old list but still fires onMailList.
        /// </summary>
        public List<MailListData> Mails;
    }

    public class PHMailList : PacketHandler<MailListRequest, MailListResponse>
    {
        public static new PHMailList instance
        {
            get
            {
                return PacketHandler<MailListRequest, MailListResponse>.instance as PHMailList;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x23;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x24;
            }
        }

        public void RequestMailList(int expirationDay, Action<MailListRequest, MailListResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            // MailManager passes its expirationDay, which is 7 unless changed.
            packet.packetData.ExpirationDay = expirationDay;
            base.network.SendRequest(packet);
        }
    }
}
