/*
 * Attaches a Radio to each father object at start. Whenever one is clicked, it compares every
 * father's activeCount with correctKey at the same index. A full match with the step prerequisites
 * met adds a step, runs ShowAndHide.ShowHide and sets finish, which makes every Radio ignore
 * further clicks.
 */
using System.Collections.Generic;
using UnityEngine;

public class RadioCheck : MonoBehaviour
{
    public int[] correctKey;
    public bool finish;
    public List<GameObject> fathers = new List<GameObject>();
    public List<string> step_need = new List<string>();
    public string step_add;
    public string sceneName;
    public List<string> closePath = new List<string>();
    public List<string> openPath = new List<string>();
    public List<GameObject> openTars = new List<GameObject>();
    public List<GameObject> closeTars = new List<GameObject>();

    public bool doFade;
    public bool doScale;
    private void Start()
    {
        for (int i = 0; i < fathers.Count; i++)
        {
            //每个父物体中的所有子物体都加上相同组件
            fathers[i].AddComponent<Radio>().check = this;
        }
    }
    public void CheckIfCorrect()
    {
        for (int i = 0; i < fathers.Count; i++)
        {
            // correctKey is read by father index, so it needs at least as many entries as there
            // are fathers.
            if (fathers[i].GetComponent<Radio>().activeCount != correctKey[i])
            {
                return;
            }
        }

        // A failed step check leaves finish false, so the puzzle stays clickable.
        if (step_need.Count > 0 && !Steps.CheckStep(step_need))
        {
            return;
        }
        if (!string.IsNullOrEmpty(step_add))
        {
            Steps.AddStep(step_add);
        }
        ShowAndHide.ShowHide(sceneName, closePath, openPath, openTars, closeTars, doFade, doScale);
        finish = true;
    }
}
