/*
 * Calls MakePixelPerfect on every UIWidget on this object, once in Awake and again in Start.
 */
using UnityEngine;

namespace NorneFen.UI
{
	public class UIPixelPerfect : MonoBehaviour
	{
		private UIWidget[] widgets;
		void Awake()
		{
			widgets = GetComponents<UIWidget>();
			MakePixelPerfect();
		}
		
		void Start()
		{
			MakePixelPerfect();
		}
		
		private void MakePixelPerfect()
		{
			foreach(UIWidget widget in widgets)
			{
				widget.MakePixelPerfect();
			}
		}
	}
}
