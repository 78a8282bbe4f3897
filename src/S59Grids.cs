using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// S5 GRIDS
/// </summary>
public class S59Grids : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Matched against the picked indices; the reveal needs tiles 5, 7 and 8 within one round of
    /// three picks.
    /// </summary>
    public int index;
    public Sprite sp; // Replacement
    [HideInInspector]
    public bool change;
    [HideInInspector]
    public Sprite sp0;

    [HideInInspector]
    public Image ima;

    /// <summary>
    /// Shared by every tile in the scene, so one click locks all tiles until its flip finishes.
    /// </summary>
    static List<S59Grids> grids = new List<S59Grids>();
    static int counts = 0;
    static bool moving = false;
    static List<int> all = new List<int>();

    private void Start()
    {
        ima = GetComponent<Image>();
        // Initial Image Store
        sp0 = ima.sprite;

        // Tiles of an earlier load are destroyed by now; they leave the static list, and its round
        // starts over.
        grids.RemoveAll(g => g == null);
        grids.Add(this);
        moving = false;
        counts = 0;
        all = new List<int>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // if not moving
        if(moving)
        {
            return;
        }

        // Blocks a second click on the same tile until ReturnImas re-enables it at the end of the
        // round.
        ima.raycastTarget = false;
        counts++;
        change = true;
        moving = true;

        // Logic Start
        transform.DOScaleX(0, 0.2f).OnKill(() =>
        {
            // The sprite swaps at the midpoint, when the tile is edge-on at scale 0.
            ima.sprite = sp;
            transform.DOScaleX(1, 0.2f).OnKill(() =>
            {
                // Add to list
                all.Add(index);

                // Check All
                CheckAll();

                // Moving false
                moving = false;

                // if count >= 3
                if(counts >= 3)
                {
                    // The third finished flip ends the round: every changed tile reverts and the
                    // picks reset.
                    Debug.Log(counts);
                    // Return ImageS
                    ReturnImas();
                    // And Set zero
                    counts = 0;
                    // And Clear All step
                    all = new List<int>();
                }
            });

        });
    }

    // Return All Images Stage
    void ReturnImas()
    {
        // For Each
        foreach(var i in grids)
        {
            // Change
            i.ima.raycastTarget = true;

            // If original Status Need to return
            if (i.change)
            {
                // Return change to false
                i.change = false;
                // Only tiles flipped this round go back to their start sprite; the others keep
                // theirs.
                i.ima.sprite = i.sp0;
            }


        }
    }

    /// <summary>
    /// Runs after every flip, so the right three match as soon as the last of them lands, before
    /// the round resets.
    /// </summary>
    void CheckAll()
    {
        // Before the S5WYJ step is reached, even the right tiles open nothing.
        if (!Steps.CheckStep("S5WYJ"))
        {
            return;
        }
        else if(all.Contains(5) && all.Contains(7) && all.Contains(8))
        {
            // And Do the Global things
            // DEL BG
            GameSave.instance.SaveDeletePath("Secondary/S59GridsBG/S59GridsBGScale");
            // DEL BLACK
            GameSave.instance.SaveDeletePath("Secondary/S59GridsBG/S59GridsBlack");
            // DEL KeyPanel
            GameSave.instance.SaveDeletePath("Secondary/S59GridsBG/S59GridsKeyPanel");
            // Open
            GameSave.instance.SaveOpenPath("Secondary/S59GridsBG/S59GridOpen");
            // Open
            GameSave.instance.SaveOpenPath("Mains/S5/S5LeftPinTuOpen");

            // AND DESTROY
            Destroy(PanelManager.panel.Find("Secondary/S59GridsBG/S59GridsKeyPanel").gameObject);
            // Saved deletes and opens above let a reload rebuild this state; the destroys change
            // the live scene now.
            Destroy(PanelManager.panel.Find("Secondary/S59GridsBG/S59GridsBlack").gameObject);
            Destroy(PanelManager.panel.Find("Secondary/S59GridsBG/S59GridsBGScale").gameObject);

            // SHOW
            PanelManager.panel.Find("Secondary/S59GridsBG/S59GridOpen").gameObject.SetActive(true);
            PanelManager.panel.Find("Mains/S5/S5LeftPinTuOpen").gameObject.SetActive(true);

            // DESTROY TOOLS S5ReadingGlass
            Destroy(Tools.ToolRoot.Find("S5ReadingGlass").gameObject);
            GameSave.instance.SaveTools();
        }
    }
}
