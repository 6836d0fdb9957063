/*
 * Sign-in steps; any failed step ends in LoginFailed.
 */
namespace NorneFen.SNS
{
	public enum Status
	{
		None,
		Initializing,
		Initialized,
		LoggingIn,
		LoadingInfo,
		LoadedInfo,
		LoginFailed,
	}
}
