namespace NorneFen.Coroutine
{
	/// <summary>
	/// Holds the namespace UIDlgResurrection.cs imports; nothing in the code is in it.
	/// </summary>
	internal static class CoroutineNamespace
	{
	}
}
