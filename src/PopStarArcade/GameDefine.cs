/*
 * Integer-backed enumerations for play modes, missions, items, logic states, network packets and
 * score categories. Most start at zero and end with a Max member whose value equals the number of
 * members before it, so it can bound loops or size arrays.
 */
namespace PopStarArcade
{
	public enum GameType : int
	{
		Single = 0,
		SNS,

		Max
	}

	public enum GameMode : int
	{
		None = 0,
		Normal,
		Simple,

		Max
	}
	
	/// <summary>
	/// Values are grouped by hundreds, and each group counts up from its base: ClearTypedCell is
	/// 100, AllClears 101, PlayGame 205, ExactTargetScore 502. Inserting a member inside a group
	/// shifts every later value in that group.
	/// </summary>
	public enum MissionType : int
	{
		ClearTypedCell = 100,
		AllClears,
		
		GameScore = 200,
		StageScore,
		WeatherScore,
		PopCount,
		MissionClear,
		PlayGame,

		ContStageScore = 400,
		ContPopCount,
		ContWeatherScore,
		ContMissionClear,
		ContAllClears,
		ContPlayGame,
		
		AllClearPopCount = 500,
		ExactScore,
		ExactTargetScore,
	}

	public enum MissionScope : int
	{
		Achievement = 0,
		Stage,

		Max
	}

	public enum MissionRewardType : int
	{
		Item = 0,
		
		Max
	}

	public enum ItemType : int
	{
		None = 0,
		Game,
		Retry,
		Save,
		Coin,
		Heart,
		Check,
		Resurrect,
		
		Max
	}

	public enum WeatherEffect : int
	{
		None = 0,
		Rain,
		Snow,
		
		Max
	}

	public enum GameItemFunction : int
	{
		None = 0,
		Undo,
		Shuffle,
		Hammer,
		Tilt,
		Refresh,
		Paint,
		Weather,
		
		Max
	}

	public enum IntroLogicStatus : int
	{
		None = 0,
		WaitingPower,
		Booting,
		Checking,
		Resetting,
		WaitingCoin,
		Done,

		Max
	}

	public enum StageLogicStatus : int 
	{
		None = 0,
		Option,
		Intro,
		Init,
		Ready,
		Start,
		PlayGame,
		StageResult,
		NextStage,
		WaitRetry,
		
		GameResult,
		WaitInput,
		NewGame,
		ResumeGame,
		LoadGame,
		
		Max
	}

	public enum RankEffectLogicStatus : int 
	{
		None = 0,
		Wait,
		ChangeInGame,
		ChangeInResult,
		
		Max
	}
	
	/// <summary>
	/// Each request directly precedes its result, so a result is its request plus one;
	/// RequestBillingType 611 pairs with RequestBillingTypeResult 612.
	/// </summary>
	public enum PacketType : int
	{
		UploadPurchaseStar = 101,
		UploadPurchaseStarResult,
		UploadPurchaseItem,
		UploadPurchaseItemResult,
		UploadUseItem,
		UploadUseItemResult,
		
		RequestWorldRank = 601,
		RequestWorldRankResult,
		RequestDiamondCount,
		RequestDiamondCountResult,
		RequestBillingType = 611,
		RequestBillingTypeResult,
	}

	public enum PSAScoreType : int
	{
		Pop = 0,
		Mission,
		Weather,
		ClearBonus,
		
		Max
	}
}
