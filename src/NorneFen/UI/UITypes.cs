/*
 * Small serializable settings holders for the UI. UIButtonSprite pairs a name with a sprite name.
 * UISceneConfig names a scene and whether loading should close once it has loaded.
 */
using System;
using UnityEngine;

using Math = System.Math;

using NorneFen;
using NorneFen.Event;
using NorneFen.Util;

using NorneFen.UI.Animation;

namespace NorneFen.UI
{
	#pragma warning disable 0168

	//****************************************************************************
	//****************************************************************************
	//****************************************************************************

	// 평상시는 텍스처에 스프라이트 이름을 그대로 연결해서 사용
	// 배치마다 특정 하이라이트및 등등 스프라이트의 일부를 수정할 경우
	// 버튼을 인스턴스화 한 다음 이걸 설정해서 배치해준다.

	[System.Serializable]
	public class UIButtonSprite
	{
		public string name;
		public string spriteName;
	}

	//****************************************************************************
	//****************************************************************************
	//****************************************************************************

	[System.Serializable]
	public class UISceneConfig
	{
		public string sceneName = string.Empty;
		/// <summary>
		/// True by default, so an inspector-created config closes loading unless this is turned
		/// off.
		/// </summary>
		public bool closeLoadingOnLoaded = true;
	}

	//****************************************************************************
	//****************************************************************************
	//****************************************************************************
}
