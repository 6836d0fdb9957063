using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// Shown between stages; the stage logic waits until it is closed.
	/// </summary>
	public class UIDlgStageResult : UIDialogBase
	{
	}
}
