namespace NorneFen.Network
{
    /// <summary>
    /// Base of every payload; its public fields are the packet's JSON keys.
    /// </summary>
    public class PacketDataBase
    {
    }
}
