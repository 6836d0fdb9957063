/*
 * Forwards press, click and drag events to another GameObject through Unity's SendMessage, using
 * method names set in the inspector. A missing handler object or an empty name skips that event.
 * DontRequireReceiver keeps a target without that method from raising an error.
 */
using UnityEngine;

namespace NorneFen.UI
{
//****************************************************************************
//****************************************************************************
//****************************************************************************

public class UIInputProxy : UIWidget
{
	public GameObject inputHandler;

	public string pressHandler;
	public string clickHandler;
	public string dragHandler;

	protected virtual void OnPress(bool pressed)
	{
		if(inputHandler && !string.IsNullOrEmpty(pressHandler))
		{
			// The press state is sent as the single argument, and drag sends the delta the same
			// way.
			inputHandler.SendMessage(pressHandler, pressed, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnClick()
	{
		if(inputHandler && !string.IsNullOrEmpty(clickHandler))
		{
			inputHandler.SendMessage(clickHandler, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if(inputHandler && !string.IsNullOrEmpty(dragHandler))
		{
			inputHandler.SendMessage(dragHandler, delta, SendMessageOptions.DontRequireReceiver);
		}
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
