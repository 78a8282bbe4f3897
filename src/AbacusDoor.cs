/*
 * Runs a bead puzzle. Start snaps every bead in moveTars onto the first stop in trs along one axis
 * and attaches an Abacus_Child to each bead, and each bead's clicks come back to ChildrenClick.
 * Each click moves that bead to its next stop. Once the step check passes and every bead's stop
 * index matches its digit in correctOrder, the puzzle locks, records stepAdd and shows or hides
 * the configured objects.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AbacusDoor : MonoBehaviour
{
    public List<GameObject> moveTars;
    public List<Transform> trs;

    public bool _moveX;

    public string correctOrder;
    public List<string> stepNeed;
    public string stepAdd;

    public string sceneName;
    public List<string> openPaths;
    public List<string> closePaths;
    public List<GameObject> openTars;
    public List<GameObject> closeTars;
    public bool doFade = false;
    public bool doScale = false;
    bool _finish;

    void Start()
    {
        // Only trs[0] is read here, so every bead starts at stop 0, which matches the default
        // order of a new Abacus_Child.
        float x = trs[0].position.x;
        float y = trs[0].position.y;

        for (int i = 0; i < moveTars.Count; i++)
        {
            GameObject go = moveTars[i];
            go.AddComponent<Abacus_Child>().SetParent(this);

            if (_moveX)
            {
                go.transform.position = new Vector3(x, go.transform.position.y, go.transform.position.z);
            }
            else
            {
                go.transform.position = new Vector3(go.transform.position.x, y, go.transform.position.z);
            }
        }
    }

    public void ChildrenClick(Abacus_Child ac)
    {
        if (_finish) return;

        // Cycles through the stop indices and wraps at the end: with three stops the order runs 0,
        // 1, 2, 0.
        ac.order = ac.order >= trs.Count - 1 ? 0 : ac.order + 1;
        if (_moveX)
        {
            ac.transform.DOMoveX(trs[ac.order].position.x, 0.1f);
        }
        else
        {
            ac.transform.DOMoveY(trs[ac.order].position.y, 0.1f);
        }

        if (!Steps.CheckStep(stepNeed)) return;

        for (int i = 0; i < moveTars.Count; i++)
        {
            // Bead i is compared with character i of correctOrder, so correctOrder needs one
            // character per bead and only single-digit stop indices can match.
            if (moveTars[i].GetComponent<Abacus_Child>().order.ToString() != correctOrder.Substring(i, 1)) return;
        }
        // Set before the show/hide call, so clicks after a solve are ignored.
        _finish = true;
        if (!string.IsNullOrEmpty(stepAdd))
        {
            Steps.AddStep(stepAdd);
        }

        ShowAndHide.ShowHide(sceneName, closePaths, openPaths, openTars, closeTars, doFade, doScale);
    }

    private bool IsEqual(float a, float b)
    {
        if (a - b < 0.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
