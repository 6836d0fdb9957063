using NorneFen.Network;

namespace PopStarArcade
{
	/// <summary>
	/// The coin (diamond) count check before an item is used (PacketType.RequestDiamondCount); the
	/// answer's ResultDiff is the difference the server found.
	/// </summary>
	public class DiamondCountRequest : PacketDataBase
	{
	}

	public class DiamondCountResponse : ResponsePacketDataBase
	{
		public int ResultDiff;
	}
}
