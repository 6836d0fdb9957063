/*
 * Extends the tutorial logic for stage 1: on entering Init it replaces the level's cell layout
 * with a fixed tutorial board. Its Level_1 coroutine then highlights two cells over two text
 * steps, and each step waits until mWaitingInput turns from Press to Signal. Other helpers look up
 * tagged scene objects on each call and move the mission and selection objects under the Prompt
 * object's UIPanel. LateUpdate also places the tip text at one of two fixed positions depending on
 * status. The drag helpers parse grid coordinates from object names of the form "Name(x,y)", remap
 * the letter's position through a fixed table, and search for an adjacent cell whose sprite colour
 * matches the letter.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using NorneFen;
using NorneFen.UI;
using NorneFen.GGame;
using NorneFen.IAP;
using Item = NorneFen.IAP.IAP<PopStarArcade.PSAItemInfo>.Item;

namespace PopStarArcade
{
public class PSATutorialLogic : TutorialLogic {
	public GameObject go;
	public BoxCollider bc;
    private int index_num = 0;

    /// <summary>
    /// Zero by default; LateUpdate advances it from 1 to 2 once two seconds have built up in
    /// statusTime.
    /// </summary>
    private int waitStatus = 0;
    private bool flag = false;
    private bool tg_bool = false;

    private int x;
    private int y;
    private int[] points;
    private GameObject LetterObject;
    /// <summary>
    /// In LateUpdate, 1 and 2 select the two tip text positions; in missionTipView, 1 also shows
    /// the tip icon.
    /// </summary>
    private int status;
    private float statusTime;

    /// <summary>
    /// Fixed tutorial board of 100 "|"-separated entries. That is 10 rows of 10, which matches the
    /// 0..9 bounds checked in FindMatchingNeighbor. Changing the count breaks that match.
    /// </summary>
    [Multiline]
    private string tutorialCellInfo = 
                           "0:-1/5:2 | 0:-1/5:4 | 0:-1/5:5 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:3 | " +
                           "0:-1/5:4 | 0:-1/5:1 | 0:-1/5:5 | 0:-1/5:5 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:1 | " +
                           "0:-1/5:3 | 0:-1/5:3 | 0:-1/5:2 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:5 | 0:-1/5:1 | 0:-1/5:1 | " +
                           "0:-1/5:2 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/6:0/2 | 0:-1/5:5 | 0:-1/5:3 | 0:-1/5:3 | " +
                           "0:-1/5:3 | 0:-1/5:2 | 0:-1/5:5 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:1 | " +
                           "0:-1/5:5 | 0:-1/5:5 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:5 | 0:-1/5:2 | " +
                           "0:-1/5:4 | 0:-1/5:1 | 0:-1/5:3 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:4 | " +
                           "0:-1/5:1 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:1 | " +
                           "0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:3 | 0:-1/5:1 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:4 | 0:-1/5:1 | 0:-1/5:1 | " +
                           "0:-1/5:1 | 0:-1/5:5 | 0:-1/5:3 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:4 | 0:-1/5:2 | 0:-1/5:1 | 0:-1/5:3 | 0:-1/5:5 |"; 
    /// <summary>
    /// Name prefix taken by getTouchPoint from the letter's parent; FindMatchingNeighbor rebuilds
    /// neighbour names from it.
    /// </summary>
    private string parentName = string.Empty;

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// Acts only on stage 1 when the level's tutorial is not skipped. On entering Init, the
    /// tutorial board is put into cellInfoValues before the base handler runs.
    /// </summary>
    protected override void OnChangeGameStatus(GameLogicStatus prevStatus, GameLogicStatus nextStatus) {
        if (StageLogic.instance.stage != 1) return;
        if (IsLevelTutorialSkip(gameLogic.level)) return;
        
        if (nextStatus == GameLogicStatus.Init) {
            PSALogic.instance.cellInfoValues = tutorialCellInfo;
        }
		
        base.OnChangeGameStatus(prevStatus, nextStatus);
    }

    IEnumerator ProcessTutorial_Level_1() {
        Logger.Log("index_num : " + this.index_num);
        mWaitForAllInputs = false;
        
        // Both steps highlight the same two cells, with (4,5) given the extra true flag, and
        // differ only in their text key.
        HideAll();
        ShowTouchCell(4, 4);
        ShowTouchCell(4, 5, true);
        ShowText("Tutorial_1_3");
		
        mWaitingInput = TutorialInputType.Press;
        while(mWaitingInput != TutorialInputType.Signal) {
            yield return null;
        }
		
        HideAll();
        ShowTouchCell(4, 4);
        ShowTouchCell(4, 5, true);
        ShowText("Tutorial_1_4");
		
        mWaitingInput = TutorialInputType.Press;
        while(mWaitingInput != TutorialInputType.Signal) {
            yield return null;
        }
    }

    private void tipIconHidden() {
        // A missing tag returns null, so the icon is changed only when it exists.
        GameObject tipIcon = GameObject.FindGameObjectWithTag("TipIcon");
        if (tipIcon != null) {
            tipIcon.GetComponent<UISprite>().enabled = false;
        }
    }

    private void missionTipView() {
        // The icon is shown only in status 1. The mission object is then put under the Prompt
        // panel and turned off and on, so its enable handling runs again under the new parent.
        if (this.status == 1) {
            GameObject tipIcon = GameObject.FindGameObjectWithTag("TipIcon");
            if (tipIcon != null) {
                tipIcon.GetComponent<UISprite>().enabled = true;
            }
        }

        GameObject mission = GameObject.FindGameObjectWithTag("Mission");
        if (mission != null) {
            GameObject prompt = GameObject.FindGameObjectWithTag("Prompt");
            if (prompt != null) {
                UIPanel panel = prompt.GetComponentInChildren<UIPanel>();
                mission.transform.parent = panel.transform;
                mission.SetActive(false);
                mission.SetActive(true);
            }
        }
    }

    #region Drag Tutorial
    /// <summary>
    /// Uses the first active "Letter" object. Its parent must be named like "Name(x,y)", otherwise
    /// Substring or int.Parse throws. Stores the name prefix and the parent object for
    /// FindMatchingNeighbor. Returns null when no letter is active.
    /// </summary>
    int[] getTouchPoint() {
        int[] tmp = null;
        GameObject[] letters = GameObject.FindGameObjectsWithTag("Letter");
        foreach(GameObject obj in letters) {
            if (obj.activeSelf == true) {
                tmp = new int[2];

                string value = obj.transform.parent.name;
                LetterObject = obj.transform.parent.gameObject;
                // Example: a parent named "Cell(0,5)" gives parentName "Cell" and coordinates 0
                // and 5.
                parentName = value.Substring(0, value.IndexOf('('));

                value = value.Substring(value.IndexOf('(') + 1);
                value = value.Substring(0, value.IndexOf(')'));
                string[] coordinates = value.Split(',');

                tmp[0] = int.Parse(coordinates[0]);
                tmp[1] = int.Parse(coordinates[1]);

                // The returned pair is the remapped one from updatePosition, so (0,5) comes back
                // as {6, 5}.
                tmp = updatePosition(int.Parse(coordinates[0]), int.Parse(coordinates[1]));
                return tmp;
            }
        }

        return null;
    }

    /// <summary>
    /// Local positions LateUpdate gives the TipText object: index 0 for status 1 and index 1 for
    /// status 2.
    /// </summary>
    Vector3[] textPoints = new Vector3[2] 
        {
            new Vector3(-14.5f, -80.0f, 0.0f), //기본위치
            new Vector3(101.0f, 81.5f, 0.0f),  //이동위치
        };

    /// <summary>
    /// Scratch list that FindMatchingNeighbor clears and refills with up to four neighbour objects
    /// on each call.
    /// </summary>
    List<GameObject> gamecells = new List<GameObject>();
    void LateUpdate() {
        // The timer runs only while waitStatus is 1 and resets to zero on reaching 2.
        if(this.waitStatus == 1) {
            this.statusTime += Time.deltaTime;
            if(this.statusTime >= 2) {
                this.waitStatus = 2;
                this.statusTime = 0;
            }
        }

        // While flag is set, active selections are checked every frame and moved under the Prompt
        // panel.
        if (flag) {
            SelectionObjectView();
        }

        // Position is written only when it differs; any status other than 1 or 2 leaves the text
        // where it is.
        if (this.status != 0) {
            GameObject tipText = GameObject.FindGameObjectWithTag("TipText");
            if (tipText != null) {
                if (this.status == 1) {
                    if (tipText.transform.localPosition != textPoints[0]) {
                        tipText.transform.localPosition = textPoints[0];
                    }
                } else if (this.status == 2) {
                    if (tipText.transform.localPosition != textPoints[1]) {
                        tipText.transform.localPosition = textPoints[1];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs getTouchPoint to have run first, since LetterObject and parentName come from it. Only
    /// the given cell is bounds-checked against 0..9; an edge neighbour such as x - 1 = -1 is still
    /// named, but GameObject.Find returns null for it and the null entry is skipped.
    /// </summary>
    int[] FindMatchingNeighbor(int x, int y) {
        if (x < 0 || x >= 10 || y < 0 || y >= 10) {
            return null;
        }

        int[] tmp;
        gamecells.Clear();
        // Neighbours are checked in the order x-1, x+1, y-1, y+1, and the first colour match wins.
        string name = parentName + "(" + (x - 1) + "," + y + ")";
        gamecells.Add(GameObject.Find(name));

        name = parentName + "(" + (x + 1) + "," + y + ")";
        gamecells.Add(GameObject.Find(name));

        name = parentName + "(" + x + "," + (y - 1) + ")";
        gamecells.Add(GameObject.Find(name));

        name = parentName + "(" + x + "," + (y + 1) + ")";
        gamecells.Add(GameObject.Find(name));
        
        foreach (GameObject obj in gamecells) {
            if (obj != null) {
                UISprite[] letterSprites = LetterObject.GetComponentsInChildren<UISprite>();
                UISprite[] cellSprites = obj.GetComponentsInChildren<UISprite>();

                foreach(UISprite cell in cellSprites) {
                    // Only the child named "Sprite (Cell)" is compared. Colour is the last '_'
                    // part of the sprite name, matched case-insensitively against every sprite
                    // under LetterObject; for example "cell_Red" matches "letter_red".
                    if (cell.name == "Sprite (Cell)") {
                        tmp = new int[2];

                        string[] cellParts = cell.spriteName.Split('_');
                        string cellColor = cellParts[cellParts.Length - 1];

                        foreach (UISprite sprite in letterSprites) {
                            string[] spriteParts = sprite.spriteName.Split('_');
                            string spriteColor = spriteParts[spriteParts.Length - 1];

                            if (cellColor.ToLower() == spriteColor.ToLower()) {
                                // Returns the neighbour's own coordinates parsed from its name:
                                // "Cell(3,5)" gives {3, 5}.
                                string value = obj.name;
                                value = value.Substring(value.IndexOf('(') + 1);
                                value = value.Substring(0, value.IndexOf(')'));
                                string[] coordinates = value.Split(',');

                                tmp[0] = int.Parse(coordinates[0]);
                                tmp[1] = int.Parse(coordinates[1]);

                                return tmp;
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Each active selection's grandparent link is checked, so an object already under the Prompt
    /// panel is not moved or toggled again.
    /// </summary>
    private void SelectionObjectView() {
        GameObject[] selections = GameObject.FindGameObjectsWithTag("Selection");
        foreach(GameObject selection in selections) {
            if (selection.activeSelf == true) {
                GameObject prompt = GameObject.FindGameObjectWithTag("Prompt");
                if (prompt != null) {
                    UIPanel panel = prompt.GetComponentInChildren<UIPanel>();
                    if (selection.transform.parent.parent != panel.transform) {
                        selection.transform.parent.parent = panel.transform;
                        selection.transform.parent.gameObject.SetActive(false);
                        selection.transform.parent.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves every gamecell-tagged object and the mission object back under the object named
    /// "Cells".
    /// </summary>
    private void ResetCellParents() {
        GameObject[] cells = GameObject.FindGameObjectsWithTag("gamecell");
        GameObject cellsRoot = GameObject.Find("Cells");
        if (cells != null && cells.Length > 0) {
            foreach (GameObject cell in cells) {
                cell.transform.parent = cellsRoot.transform;
            }
        }
        GameObject mission = GameObject.FindGameObjectWithTag("Mission");

        mission.transform.parent = cellsRoot.transform;
    }

    /// <summary>
    /// Fixed remap of ten coordinate pairs, for example (0,5) to (6,5) and (1,4) to (4,4). No
    /// output equals a later input, so every test sees the original pair, and any other pair is
    /// returned unchanged.
    /// </summary>
    int[] updatePosition(int a, int b) {
        if (a == 0 && b == 4) {
            a = 3;
            b = 4;
        }
        if (a == 0 && b == 5) {
            a = 6;
            b = 5;
        }
        if (a == 0 && b == 6) {
            a = 5;
            b = 6;
        }
        if (a == 0 && b == 7) {
            a = 5;
            b = 7;
        }
        if (a == 1 && b == 4) {
            a = 4;
            b = 4;
        }
        if (a == 1 && b == 5) {
            a = 7;
            b = 5;
        }
        if (a == 1 && b == 6) {
            a = 6;
            b = 6;
        }
        if (a == 2 && b == 6) {
            a = 7;
            b = 6;
        }
        if (a == 3 && b == 6) {
            a = 8;
            b = 6;
        }
        if (a == 4 && b == 7) {
            a = 6;
            b = 7;
        }

        return new int[] { a, b };
    }
    #endregion
}
}
