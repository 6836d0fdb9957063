// Stand-in for NGUI 3.x UITable: lays its active children out in rows of `columns` (0 = one row),
// top-left first, by each child's widget bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	bool mReposition;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	void Start() { Reposition(); enabled = false; }

	void LateUpdate()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public void Reposition()
	{
		mReposition = false;
		var children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf) children.Add(child);
		}
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in children)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 s = t.localScale;
			Vector3 min = Vector3.Scale(b.center - b.size * 0.5f, s), max = Vector3.Scale(b.center + b.size * 0.5f, s);
			t.localPosition = new Vector3(x - min.x, -y - max.y, t.localPosition.z);
			x += max.x - min.x;
			rowHeight = Mathf.Max(rowHeight, max.y - min.y);
			if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y += rowHeight; rowHeight = 0f; }
		}
	}
}
