using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Shows one of spriteNames on its sprite, chosen by value (clamped to the pages there are).
	/// </summary>
	[RequireComponent(typeof(UISprite))]
	public class UISpritePages : MonoBehaviour
	{
		public string[] spriteNames = new string[0];

		private int mValue;

		public int value
		{
			get { return mValue; }
			set
			{
				mValue = value;
				if(spriteNames.Length > 0) GetComponent<UISprite>().spriteName = spriteNames[Mathf.Clamp(value, 0, spriteNames.Length - 1)];
			}
		}
	}
}
