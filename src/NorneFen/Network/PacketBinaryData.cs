namespace NorneFen.Network
{
    /// <summary>
    /// A file carried in a packet.
    /// </summary>
    public class PacketBinaryData
    {
        public string fileName;
        public byte[] data;
    }
}
