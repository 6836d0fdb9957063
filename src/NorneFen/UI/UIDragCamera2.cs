using UnityEngine;

namespace NorneFen.UI
{
	/// <summary>
	/// Passes drags on its object to the draggable camera, when it has one.
	/// </summary>
	public class UIDragCamera2 : MonoBehaviour
	{
		public UIDraggableCamera2 draggableCamera;

		void OnDrag(Vector2 delta)
		{
			if(enabled && draggableCamera) draggableCamera.Drag(delta);
		}
	}
}
