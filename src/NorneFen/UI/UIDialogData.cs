/*
 * Pairs a dialog type string with a UIDialogBase reference in a serializable holder. The type
 * field is hidden in the inspector, so code fills it, and New sets both fields in one call.
 */
using System;
using UnityEngine;

using NorneFen.Event;

namespace NorneFen.UI
{
//****************************************************************************
//****************************************************************************
//****************************************************************************

#pragma warning disable 0168

[System.Serializable]
public class UIDialogData
{
	[HideInInspector]
	public string dialogType;
	public UIDialogBase dialog;

	/// <summary>
	/// Builds a fresh instance on every call and stores both arguments exactly as given, with no
	/// check for null or empty values.
	/// </summary>
	public static UIDialogData New(string dialogType, UIDialogBase dialog)
	{
		UIDialogData data = new UIDialogData();
		data.dialogType = dialogType;
		data.dialog = dialog;

		return data;
	}
}
//****************************************************************************
//****************************************************************************
//****************************************************************************
}
