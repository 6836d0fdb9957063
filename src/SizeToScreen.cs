/*
 * Sizes this widget from the camera that draws its layer, scaled and offset per axis. It refreshes
 * one frame after enable, on inspector edits and on reparenting.
 */
using UnityEngine;
using NorneFen;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class SizeToScreen : MonoBehaviour
{
	private UIWidget _widget;

	public Vector2 scaleToScreen = Vector2.one;
	public Vector2 offset = Vector2.zero;
	
	void OnEnable()
	{
		StartCoroutine(Coroutines.WaitOneFrame(Refresh));
	}

	void OnValidate()
	{
		Refresh();
	}


	void OnTransformParentChanged()
	{
		Refresh();
	}

	void Refresh()
	{
		if (_widget == null)
		{
			_widget = GetComponent<UIWidget>();
		}

		var camera = UICamera.FindCameraForLayer(gameObject.layer);
		if (camera != null)
		{
			// Pixel size times orthographic size. For example, 800x600 pixels at size 1 with scale
			// (0.5, 1) and no offset gives 400x600.
			var cameraSize = camera.cachedCamera.pixelRect.size * camera.cachedCamera.orthographicSize;
			var widgetSize = Vector2.Scale(cameraSize, scaleToScreen);

			widgetSize += offset;

			_widget.SetDimensions(Mathf.FloorToInt(widgetSize.x), Mathf.FloorToInt(widgetSize.y));
		}
	}
}
