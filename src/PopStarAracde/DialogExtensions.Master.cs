using NorneFen.UI;
using System;
using UnityEngine;

namespace PopStarArcade {
	/// <summary>
	/// Notice dialog that keeps the base behaviour but draws no content body.
	/// </summary>
	public class UIDlgNoticeContent: NorneFen.UI.UIDlgNoticeContent {
		public int defaultFontSize = 32;
		public Color32 defaultColor = Color.black;
		public Color32 defaultLinkColor = Color.yellow;
		public Color32 linkHoverColor = Color.blue;

		protected override void Awake() {
			base.Awake();
		}

		/// <summary>
		/// Left empty so the notice body stays blank.
		/// </summary>
		protected override void DisplayContent(string content) {
		}

		private void OnClickLink(String linkText) {
			Application.OpenURL(linkText);
		}
	}
}
