// Stand-in for NGUI 3.x NGUITools and NGUIMath (the static members the game calls).
using UnityEngine;

public static class NGUITools
{
	public static string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "\\" + path;
		return path;
	}

	public static bool IsChild(Transform parent, Transform child)
	{
		if (parent == null || child == null) return false;
		for (; child != null; child = child.parent)
		{
			if (child == parent) return true;
		}
		return false;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	// Bounds of the enabled widgets under content (each a width x height rectangle centred on its
	// transform), in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		Vector3 min = Vector3.zero, max = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f * w.width : 0.5f * w.width, (i & 2) == 0 ? -0.5f * w.height : 0.5f * w.height, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				min = any ? Vector3.Min(min, p) : p;
				max = any ? Vector3.Max(max, p) : p;
				any = true;
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
