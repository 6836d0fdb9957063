using UnityEngine;
#if !MICon && !cocos
namespace PopStarArcade
{
	public class UIMissionItem : MonoBehaviour
	{
		public UISprite spriteCell;
		public UILabel labelMission;
		public UILabel labelScore;

		MissionData mMission;
		public GameObject[] clearObjects = new GameObject[0];
		public GameObject[] popCountObjects = new GameObject[0];

		public string[] cellSpriteName = new string[]
	{
		"Icon_Block_Blue",
		"Icon_Block_Green",
		"Icon_Block_Purple",
		"Icon_Block_Red",
		"Icon_Block_Yellow"
	};

		public MissionData mission
		{
			get { return mMission; }
			set
			{
				mMission = value;
				RefreshMission();
			}
		}

		public void RefreshMission()
		{
			if (mission == null)
				return;
			mission.Validate();

			PSACellManager cm = PSALogic.instance.gameGrid.cellManager as PSACellManager;

			{
				spriteCell.spriteName = cellSpriteName[mission.cellSubType - 1];
			}

			labelScore.text = mission.score.ToString();
			foreach (GameObject obj in clearObjects)
				obj.SetActive(mission.missionType == MissionType.ClearTypedCell);
			foreach (GameObject obj in popCountObjects)
				obj.SetActive(mission.missionType == MissionType.PopCount);

			if (mission.missionType == MissionType.ClearTypedCell)
				labelMission.text = "Clear";
			else if (mission.missionType == MissionType.PopCount)
				labelMission.text = mission.missionLevels[0].targetValue.ToString();
		}
	}
}
#endif
