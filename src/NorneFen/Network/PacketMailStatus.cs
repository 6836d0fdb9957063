/*
 * Defines the mail-status exchange on packet types 0x21/0x22, which MailManager uses both to claim
 * a mail's content (ContentReceived) and to delete the mail (Deleted).
 */
namespace NorneFen.Network
{
    using System;

    /// <summary>
    /// Sets the status of one of the player's mails (Status is a MailStatus).
    /// </summary>
    public class MailStatusRequest : PacketDataBase
    {
        public string Guid;
        public int Status;
    }

    /// <summary>
    /// The payload is empty, so success is read from errorCode alone.
    /// </summary>
    public class MailStatusResponse : ResponsePacketDataBase
    {
    }

    public class PHMailStatus : PacketHandler<MailStatusRequest, MailStatusResponse>
    {
        public static new PHMailStatus instance
        {
            get
            {
                return PacketHandler<MailStatusRequest, MailStatusResponse>.instance as PHMailStatus;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x21;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x22;
            }
        }

        public void RequestMailStatus(string guid, int status, Action<MailStatusRequest, MailStatusResponse> onResponse)
        {
            var packet = base.NewRequest(onResponse);
            packet.packetData.Guid = guid;
            // The handler keeps no mail state; MailManager changes its list only after its
            // callback sees OK.
            packet.packetData.Status = status;
            base.network.SendRequest(packet);
        }
    }
}
