/*
 * Lays out the active children of this object in one row or column, ordered by name. Each child
 * takes either a fixed slot size or its widget bounds, plus a margin, and the line is anchored at
 * its start, centre or end. Start hides MoreGameBtn before the first layout. The two event
 * handlers toggle the billboard and exchange-code buttons and lay out again. ExecuteInEditMode
 * makes this run in the editor as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class UIAlignmentButton : MonoBehaviour
{
    public GameObject MoreGameBtn;
    public GameObject BillBoardBtn;
    public GameObject ExchangeCodeBtn;

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }
    public enum Alignment
    {
        Bottom_Left,
        Center,
        Top_Right,
    }

    public Arrangement arrangement;
    public Alignment alignment = Alignment.Center;
    public bool useFixedSize = true;

    public float fixedSize = 100.0f;
    public float margin = 10.0f;

	void Start ()
    {
        if (MoreGameBtn != null)
        {
            MoreGameBtn.SetActive(false);
        }

        RefreshAlignment();
	}

    public void RefreshAlignment()
    {
        float sum = 0f;

        List<Transform> childs = new List<Transform>();
        List<Bounds> boundsList = new List<Bounds>();

        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf)
                continue;

            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, child);

            if (b.size.x == 0f || b.size.y == 0f)
                continue; // child doesn't contain any collider or widget, we exclude it

            // Zeroing positions before the second measurement makes those bounds give each child's
            // extent relative to its own pivot, not its old slot.
            child.localPosition = Vector3.zero;

            childs.Add(child);
        }

        // Sorting by name makes the order independent of hierarchy order. Names compare as text,
        // so Btn10 comes before Btn2.
        childs.Sort(CompareTransforms);

        foreach (Transform child in childs)
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, child);

            if (b.size.x == 0f || b.size.y == 0f)
                // child doesn't contain any collider or widget, we exclude it
                continue; 

            if (arrangement == Arrangement.Horizontal)
                sum += useFixedSize ? fixedSize : b.size.x;
            else
                sum += useFixedSize ? fixedSize : b.size.y;

            boundsList.Add(b);
        }

        // Margins go only between children: n children add n - 1 margins.
        if (childs.Count > 1)
            sum += margin * (childs.Count - 1);

        float offset = 0;
        // Bottom_Left keeps offset 0, so the line grows from the origin. For example, three fixed
        // 100-unit slots with margin 10 give sum 320; Center starts at -160 and places the
        // children at -110, 0 and 110.
        if (alignment == Alignment.Center)
            offset = -sum * 0.5f;
        else if (alignment == Alignment.Top_Right)
            offset = -sum;

        for (int i = 0; i < childs.Count; i++)
        {
            Transform child = childs[i];
            Bounds b = boundsList[i];

            Vector3 pos = child.localPosition;
            if (useFixedSize)
            {
                if (arrangement == Arrangement.Horizontal)
                    pos.x = offset + fixedSize * 0.5f;
                else
                    pos.y = offset + fixedSize * 0.5f;

                offset += fixedSize + margin;
            }
            else
            {
                if (arrangement == Arrangement.Horizontal)
                {
                    // Subtracts b.center so a widget whose pivot is not at its middle still sits in
                    // its slot.
                    pos.x = offset + b.size.x * 0.5f - b.center.x;
                    offset += b.size.x + margin;
                }
                else
                {
                    pos.y = offset + b.size.y * 0.5f - b.center.y;
                    offset += b.size.y + margin;
                }
            }

            child.localPosition = pos;
        }
    }

    int CompareTransforms(Transform t1, Transform t2)
    {
        return t1.name.CompareTo(t2.name);
    }

    /// <summary>
    /// Set true by the first billboard result "1" and never cleared in this class.
    /// </summary>
    static public bool isBillPage = false;
    void OnBillBoardEvent(string strResult)
    {
        if (strResult == "0") //전부 거부를 누르거나 빌보드 열기 상황을 불허함
        {
            BillBoardBtn.SetActive(false);
        }
        else if (strResult == "1") //열기
        {
            BillBoardBtn.SetActive(true);

            if (!isBillPage)
            {
                isBillPage = true;
            }
        }
        else if (strResult == "2") // 닫기 상태에서 상황이 바뀌여서 다시 드러남
        {
            BillBoardBtn.SetActive(true);
        }

        // The layout is re-run after every result, including unknown ones. Inactive children are
        // skipped, so a hidden button leaves no gap.
        RefreshAlignment();
    }

    /// <summary>
    /// Same pattern for the exchange-code button with results "0" and "1"; any other value only
    /// re-runs the layout.
    /// </summary>
    void OnExchangeCodeEvent(string strResult)
    {
        if (strResult == "0")
        {
            ExchangeCodeBtn.SetActive(false);
        }
        else if (strResult == "1")
        {
            ExchangeCodeBtn.SetActive(true);
        }

        RefreshAlignment();
    }

}
