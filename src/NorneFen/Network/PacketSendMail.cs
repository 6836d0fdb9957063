/*
 * Defines the send-mail exchange on packet types 0x1f/0x20: the request names the receiver by type
 * and id and carries the content as a type string and a value string, and the response returns the
 * new mail's Guid.
 */
namespace NorneFen.Network
{
    using System;

    /// <summary>
    /// Sends a mail to a user or to customer service (ReceiverType is a MailUserType).
    /// </summary>
    public class SendMailRequest : PacketDataBase
    {
        /// <summary>
        /// MailUserType as int; MailManager casts its enum value into this field.
        /// </summary>
        public int ReceiverType;
        /// <summary>
        /// After a successful send, MailManager also looks this id up among the SNS friends to
        /// record the send time.
        /// </summary>
        public string ReceiverId;
        public string ContentType;
        public string ContentValue;
    }

    public class SendMailResponse : ResponsePacketDataBase
    {
        /// <summary>
        /// MailManager passes this to onSendMail listeners but does not add the sent mail to its
        /// own list.
        /// </summary>
        public string Guid;
    }

    public class PHSendMail : PacketHandler<SendMailRequest, SendMailResponse>
    {
        public static new PHSendMail instance
        {
            get
            {
                return PacketHandler<SendMailRequest, SendMailResponse>.instance as PHSendMail;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x1f;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x20;
            }
        }

        public void RequestSendMail(int receiverType, string receiverId, string contentType, string contentValue, Action<SendMailRequest, SendMailResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.ReceiverType = receiverType;
            packet.packetData.ReceiverId = receiverId;
            packet.packetData.ContentType = contentType;
            packet.packetData.ContentValue = contentValue;
            base.network.SendRequest(packet);
        }
    }
}
