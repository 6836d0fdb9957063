/*
 * Defines the log-count exchange on packet types 0x13/0x14: the request names a counted use with
 * its count and total, and the response is empty. The handler offers a typed instance and a send
 * that takes no callback.
 */
namespace NorneFen.Network
{
    /// <summary>
    /// Counts a use of something on the server, e.g. a completed letter with the coins owned.
    /// </summary>
    public class LogCountRequest : PacketDataBase
    {
        public string Name;
        public string Category;
        public string Desc;
        public int Count;
        public int Total;
    }

    public class LogCountResponse : ResponsePacketDataBase
    {
    }

    public class PHLogCount : PacketHandler<LogCountRequest, LogCountResponse>
    {
        /// <summary>
        /// Casts the shared base instance, so this is null if no PHLogCount was built yet or if the
        /// last handler built for this pair was another subclass.
        /// </summary>
        public static new PHLogCount instance
        {
            get
            {
                return PacketHandler<LogCountRequest, LogCountResponse>.instance as PHLogCount;
            }
        }

        public override int requestPacketType
        {
            get
            {
                return 0x13;
            }
        }

        public override int responsePacketType
        {
            get
            {
                return 0x14;
            }
        }

        public void RequestLogCount(string name, string category, string desc, int count, int total)
        {
            // With a null callback no caller hears the result, and a timeout's InvokeDelegates
            // skips it because onResponse is null.
            var packet = base.NewRequest(null);
            packet.packetData.Name = name;
            packet.packetData.Category = category;
            packet.packetData.Desc = desc;
            packet.packetData.Count = count;
            packet.packetData.Total = total;
            base.network.SendRequest(packet);
        }
    }
}
