namespace NorneFen
{
	/// <summary>
	/// The network success code under the name the mail dialog compares with.
	/// </summary>
	public static class ErrorCode
	{
		public const Network.ErrorCode Ok = Network.ErrorCode.OK;
	}
}
