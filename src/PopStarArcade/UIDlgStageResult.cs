using NorneFen.UI;

namespace PopStarArcade
{
	/// <summary>
	/// Shown between stages; the stage logic waits until it is closed.
	/// </summary>
	public class UIDlgStageResult : UIDialogBase
	{
		/// <summary>
		/// The player goes on: the cleared stage is followed by the next one.
		/// </summary>
		public void OnClickNext()
		{
			CloseDialog();
			StageLogic.instance.EnterStatus(StageLogicStatus.NextStage);
		}
	}
}
