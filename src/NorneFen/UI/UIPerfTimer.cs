/*
 * In debug builds, draws an on-screen list of PerfTimer entries, each shown as tag, name, call
 * count and elapsed milliseconds. It changes GUI.skin.label, which any other OnGUI code using the
 * same skin also sees.
 */
using UnityEngine;
using System.Collections.Generic;
using NorneFen.Util;

namespace NorneFen.UI
{
	public class UIPerfTimer : MonoBehaviour
	{
		public Color fontColor = Color.white;
		public int fontSize = 20;

		void OnGUI()
		{
			if(!Debug.isDebugBuild) return;

			GUI.skin.label.fontSize = fontSize;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.skin.label.stretchWidth = true;

			List<PerfTimer.Item> items = PerfTimer.GetItems();
			int size = items.Count;

			GUI.color = fontColor;
			GUI.backgroundColor = new Color(.5f, .5f, .5f, 0.5f);

			GUILayout.Label("Performance Timer\n");

			for(int ii = 0; ii < size; ii++)
			{
				PerfTimer.Item item = items[ii];
				GUILayout.Label(item.tag + " - " + item.name + "(" + item.count + ") : " + item.elapsedTime + "(ms)", GUILayout.ExpandWidth(true));
			}
		}
	}
}
