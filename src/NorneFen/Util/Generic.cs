using UnityEngine;

namespace NorneFen.Util
{
	/// <summary>
	/// Static helpers; the dialog helpers live here too.
	/// </summary>
	public static class Generic
	{
	}
}
