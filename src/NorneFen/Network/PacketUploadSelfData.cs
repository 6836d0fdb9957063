/*
 * Defines the upload-self-data exchange on packet types 0x0d/0x0e: each request carries one key,
 * its value as text and an access level, and the response is empty.
 */
namespace NorneFen.Network
{
    /// <summary>
    /// Stores one of the player's values on the server with its access level (DataAccessLevel).
    /// </summary>
    public class UploadSelfDataRequest : PacketDataBase
    {
        public string Key;
        public string Value;
        /// <summary>
        /// DataAccessLevel as int; friends see values of level Friends or Public through
        /// PHFriendData.
        /// </summary>
        public int AccessLevel;
    }

    public class UploadSelfDataResponse : ResponsePacketDataBase
    {
    }

    public class PHUploadSelfData : PacketHandler<UploadSelfDataRequest, UploadSelfDataResponse>
    {
        public static new PHUploadSelfData instance
        {
            get
            {
                return PacketHandler<UploadSelfDataRequest, UploadSelfDataResponse>.instance as PHUploadSelfData;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x0d;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x0e;
            }
        }

        public void RequestUploadSelfData(string key, string value, int accessLevel)
        {
            // There is no callback, so neither success nor a timeout reaches the caller, and
            // PHSelfData's kept values do not change on upload.
            var packet = base.NewRequest(null);
            packet.packetData.Key = key;
            packet.packetData.Value = value;
            packet.packetData.AccessLevel = accessLevel;
            base.network.SendRequest(packet);
        }
    }
}
