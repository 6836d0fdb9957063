namespace NorneFen.GGame
{
	/// <summary>
	/// Statuses of a game logic in the order they follow each other.
	/// </summary>
	public enum GameLogicStatus
	{
		None = 0,
		Intro,
		Init,
		Playing,
		Scoring,
		Checkout,
		Success,
		Failure,
	}
}
