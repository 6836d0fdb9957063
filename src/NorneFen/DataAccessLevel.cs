namespace NorneFen
{
	/// <summary>
	/// Who may read a saved value on the server.
	/// </summary>
	public enum DataAccessLevel
	{
		Private,
		Friends,
		Public,
	}
}
