/*
 * Defines the delete-self-data exchange on packet types 0x0f/0x10: the request carries only the
 * key, and the response is empty. The handler has no request helper of its own, so callers fill a
 * packet from NewRequest.
 */
namespace NorneFen.Network
{
    /// <summary>
    /// Removes one of the player's values from the server.
    /// </summary>
    public class DeleteSelfDataRequest : PacketDataBase
    {
        public string Key;
    }

    public class DeleteSelfDataResponse : ResponsePacketDataBase
    {
    }

    public class PHDeleteSelfData : PacketHandler<DeleteSelfDataRequest, DeleteSelfDataResponse>
    {
        public override int requestPacketType
        {
            get
            {
                return 0x0f;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x10;
            }
        }
    }
}
