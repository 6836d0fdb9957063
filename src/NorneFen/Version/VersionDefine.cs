/*
 * Declares GameVersionState, the type of VersionManager's State field.
 */
namespace NorneFen.Version
{
	public static class VersionDefine
	{
		public enum GameVersionState
		{
			None,
			Update,
		}
	}
}
