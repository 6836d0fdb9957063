// Stand-in for NGUI 3.x UICamera: the event camera; EngineHost.Press/Release/Click play its part of a touch.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	internal static readonly List<UICamera> list = new List<UICamera>();
	public static RaycastHit lastHit;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }

	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera cam in list)
		{
			Camera uc = cam != null ? cam.cachedCamera : null;
			if (uc != null && (uc.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}

	// True when an enabled event camera sees the object's layer (or there is no event camera at all)
	// and the object is active with its collider, if any, enabled: what NGUI's raycast needs to hit it.
	internal static bool CanHit(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return false;
		list.RemoveAll(c => c == null);
		if (list.Count == 0) return true;
		foreach (UICamera cam in list)
		{
			if (!cam.enabled || !cam.gameObject.activeInHierarchy) continue;
			Camera uc = cam.cachedCamera;
			if (uc == null || (uc.cullingMask & (1 << go.layer)) != 0) return true;
		}
		return false;
	}
}
