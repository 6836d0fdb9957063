/*
 * Sizes this widget as a fraction of the nearest ancestor widget, plus an offset. It refreshes one
 * frame after enable, on inspector edits and on reparenting.
 */
using UnityEngine;
using NorneFen;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
public class SizeToParent : MonoBehaviour
{
	public Vector2 relativeScale;
	public Vector2 offset;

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
		var parentWidget = transform.parent != null ? transform.parent.GetComponentInParent<UIWidget>() : null;
		if (parentWidget != null)
		{
			var widget = GetComponent<UIWidget>();
			// An axis whose scale is zero or less is left unchanged. For example, parent width
			// 400, scale 0.5 and offset 10 give 210.
			if (relativeScale.x > 0)
			{
				widget.width = Mathf.FloorToInt(parentWidget.width * relativeScale.x + offset.x);
			}
			if (relativeScale.y > 0)
			{
				widget.height = Mathf.FloorToInt(parentWidget.height * relativeScale.y + offset.y);
			}
		}
	}
}
