/*
 * Same forwarding as the widget-based proxy, but as a plain MonoBehaviour for objects without a
 * UIWidget. These calls use SendMessage's default options, so a target with no matching method
 * raises an error.
 */
using UnityEngine;

namespace NorneFen.UI
{
//****************************************************************************
//****************************************************************************
//****************************************************************************

public class UIInputProxyNoWidget : MonoBehaviour
{
	public GameObject inputHandler;

	public string pressHandler;
	public string clickHandler;
	public string dragHandler;

	protected virtual void OnPress(bool pressed)
	{
		if(inputHandler && !string.IsNullOrEmpty(pressHandler))
		{
			inputHandler.SendMessage(pressHandler, pressed);
		}
	}

	protected virtual void OnClick()
	{
		if(inputHandler && !string.IsNullOrEmpty(clickHandler))
		{
			inputHandler.SendMessage(clickHandler);
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if(inputHandler && !string.IsNullOrEmpty(dragHandler))
		{
			inputHandler.SendMessage(dragHandler, delta);
		}
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
