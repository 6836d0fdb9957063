using NorneFen.UI;
using System;
using UnityEngine;

namespace PopStarArcade {
	/// <summary>
	/// Notice dialog: the subject as its title, the content as its text.
	/// </summary>
	public class UIDlgNoticeContent: NorneFen.UI.UIDlgNoticeContent {
		public int defaultFontSize = 32;
		public Color32 defaultColor = Color.black;
		public Color32 defaultLinkColor = Color.yellow;
		public Color32 linkHoverColor = Color.blue;

		protected override void Awake() {
			base.Awake();
		}

		protected override void DisplayContent(string content) {
			text = content;
		}

		private void OnClickLink(String linkText) {
			Application.OpenURL(linkText);
		}
	}
}
