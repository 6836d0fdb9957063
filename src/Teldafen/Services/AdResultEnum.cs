namespace Teldafen.Services
{
	/// <summary>
	/// How an ad ended; Viewed is FINISHED (a fully watched ad).
	/// </summary>
	public enum AdResultEnum
	{
		FINISHED,
		SKIPPED,
		FAILURE,
		Viewed = FINISHED,
	}
}
