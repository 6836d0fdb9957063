using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Camera that scrolls a grid when its items are dragged; a paused camera ignores drags.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class UIDraggableCamera2 : MonoBehaviour
	{
		public Vector2 scale = Vector2.one;
		public bool isPaused = false;

		/// <summary>
		/// The view follows the finger, so the camera moves against the drag.
		/// </summary>
		public void Drag(Vector2 delta)
		{
			if(isPaused) return;
			transform.localPosition -= new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
		}
	}
}
