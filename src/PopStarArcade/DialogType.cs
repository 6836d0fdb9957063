namespace PopStarArcade
{
	/// <summary>
	/// The game's dialogs; each value's number is its index in UIManager.dialogPrefabs.
	/// </summary>
	public enum DialogType
	{
		Common,
		Option,
		NewMail,
		ReadMail,
		NoticeContent,
		PurchaseCoin,
		UseItem,
		Resurrection,
		GameResult,
		StageResult,
		Boast,
		ActionList,
	}
}
