/*
 * Switches a UIWidget between two heights on click, starting collapsed, and has an enclosing
 * UITable lay out its rows again after each change.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class FoldoutSection : MonoBehaviour
{
    public int collapsedHeight = 20;
    public int expandedHeight = 100;

    public bool expanded{get;private set;}

    public void Start()
    {

        Fold(false);
    }

    public void Fold(bool expand)
    {
        var widget = GetComponent<UIWidget>();
        if(expand)
        {
            widget.height = expandedHeight;

        }
        else
        {
            widget.height = collapsedHeight;

        }

        var parentTable = GetComponentInParent<UITable>();
        if(parentTable != null)
        {
            // In play mode the table repositions on its next update; outside play mode Reposition
            // is called at once.
            if(Application.isPlaying)
                // waiting for next update call to reposition is ugly and fixes closing,
                // but doesn't work for opening
                parentTable.repositionNow = true;
            else
                parentTable.Reposition();
        }

        // Set last, so that FoldToggle flips the state that was actually applied.
        expanded = expand;

    }
    public void FoldToggle()
    {
        Fold(!expanded);

    }
    public void OnClick()
    {
        FoldToggle();
    }
    private void OnValidate()
    {
        // Re-applies the current state when inspector values change, so edited heights show at
        // once.
        Fold(expanded);
    }
}
