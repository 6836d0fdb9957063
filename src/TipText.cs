/*
 * Loads fifteen localized tutorial tips in Awake and puts one on the label when ShowTip is called
 * with its index, as SetNextStep does for each tutorial step.
 */
using UnityEngine;

public class TipText : MonoBehaviour
{
    public UILabel label;           // 보물 씬 표시할 팁 글자 라벨
    public static TipText instance;

    System.Collections.Generic.List<string> TipList = new System.Collections.Generic.List<string>();

    void Awake()
    {
        instance = this;
        
        // Tip index i maps to key Tut/(i+1): step 0 shows Tut/01 and step 14 shows Tut/15.
        // LocalizationManager.instance must exist when this Awake runs.
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/01"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/02"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/03"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/04"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/05"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/06"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/07"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/08"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/09"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/10"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/11"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/12"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/13"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/14"));
        TipList.Add(NorneFen.LocalizationManager.instance.Get("Tut/15"));

    }

    public void ShowTip(int i)
    {
       
        // Indexes of 15 or more are ignored, and the label keeps its last text. A negative index
        // is not checked here and makes the list access throw.
        if (i >= TipList.Count)
        {
            return;
        }

        string tipText = TipList[i];
        label.text = tipText;
    }

    public void HideTip()
    {
        
    }
}
