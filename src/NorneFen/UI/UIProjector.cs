/*
 * Each frame places projectObject so that, in projectionCamera's view, it sits where mainObject
 * appears in mainCamera's view, keeping projectObject's own z. With showInScreen the position is
 * held inside the screen margins, and the widgets are tinted colorOutScreen while clamped.
 */
using UnityEngine;

namespace NorneFen.UI
{
	public class UIProjector : MonoBehaviour
	{
		public Camera mainCamera;
		public Camera projectionCamera;

		public Transform mainObject;
		public Transform projectObject;

		public UIWidget[] widgets;

		public bool showInScreen = false;
		public bool debug = false;
		public Vector2 screenOffset = Vector2.zero;

		public Color colorOutScreen = new Color(1f, 1f, 1f, 0.5f);

		private Transform mMainTransform;
		private Transform mProjectionTransform;

		void Update()
		{
			if(mainObject == null || projectObject == null) return;
			if(mMainTransform == null) mMainTransform = mainCamera.transform;
			if(mProjectionTransform == null) mProjectionTransform = projectionCamera.transform;

			Vector3 pos = mainCamera.WorldToViewportPoint(mainObject.position);

			if(debug)
			{
				Logger.Log("UIProjector : " + pos.ToString());
			}

			if(showInScreen)
			{
				// For points behind the camera, the viewport coordinates come out mirrored about
				// the centre, so they are flipped back before the clamp.
				if(pos.z < 0f)
				{
					pos.x = 1f - pos.x;
					pos.y = 1f - pos.y;
				}

				bool outScreen = false;
				// screenOffset is a margin in viewport units; with x at 0.05, pos.x 1.2 is clamped
				// to 0.95 and the point counts as off screen.
				if(pos.x < screenOffset.x)
				{
					outScreen = true;
					pos.x = screenOffset.x;
				}
				else if(pos.x > 1f - screenOffset.x)
				{
					outScreen = true;
					pos.x = 1f - screenOffset.x;
				}

				if(pos.y < screenOffset.y)
				{
					outScreen = true;
					pos.y = screenOffset.y;
				}
				else if(pos.y > 1f - screenOffset.y)
				{
					outScreen = true;
					pos.y = 1f - screenOffset.y;
				}

				if(widgets != null)
				{
					foreach(UIWidget widget in widgets)
						widget.color = outScreen ? colorOutScreen : Color.white;
				}
			}

			Vector3 newPos = projectionCamera.ViewportToWorldPoint(pos);
			newPos.z = projectObject.position.z;

			projectObject.position = newPos;
		}
	}
}
