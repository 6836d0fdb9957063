namespace NorneFen
{
	/// <summary>
	/// The network success code under the name the item inventory compares with.
	/// </summary>
	public static class CommonErrorCode
	{
		public const Network.ErrorCode Success = Network.ErrorCode.OK;
	}
}
