/*
 * In play mode, each frame hands this object's renderer, the chosen panel and an offset to
 * Generic.SetUIMaterial; nothing happens without a panel.
 */
using UnityEngine;
using NorneFen.Util;

namespace NorneFen.UI
{
	[RequireComponent(typeof(Renderer))]
	[ExecuteInEditMode]
	public class UIMaterialRenderer : MonoBehaviour
	{
		public UIPanel panel;
		public int offset = 0;

		protected Renderer mRenderer;

		void Start()
		{
			mRenderer = GetComponent<Renderer>();
		}

		void Update()
		{
			if(!Application.isPlaying) return;
			if(!panel) return;

			Generic.SetUIMaterial(mRenderer, panel, offset);
		}
	}
}
