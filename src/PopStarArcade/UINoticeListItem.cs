using UnityEngine;
using NorneFen;
using NorneFen.UI;

#if !MICon && !cocos	
namespace PopStarArcade
{
	public class UINoticeListItem : NorneFen.UI.UINoticeListItem
	{
		protected override void OnClickItem ()
		{
			base.OnClickItem ();
			ReadContent ();
		}

		public override void ReadContent()
		{
			base.ReadContent();
			var dialog = UIManager.instance.OpenDialog<UIDlgNoticeContent>(DialogType.NoticeContent);
			dialog.noticeData = noticeData;
			
		}
	}

}
#endif
