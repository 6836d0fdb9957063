namespace NorneFen.GGame
{
	/// <summary>
	/// What a tutorial step waits for: Press on a shown cell; Signal once it came.
	/// </summary>
	public enum TutorialInputType
	{
		Press,
		Signal,
	}
}
