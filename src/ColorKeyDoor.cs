using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each target cycles through colors; the door opens when every target's colour index equals
/// correctKey at the same position.
/// </summary>
public class ColorKeyDoor : MonoBehaviour
{
    public List<GameObject> targets = new List<GameObject>();
    public Color[] colors;
    /// <summary>
    /// Must have at least targets.Count entries.
    /// </summary>
    public int[] correctKey;

    public List<string> step_Need = new List<string>();
    public string step_Add;
    public string sceneName;
    public List<string> closePaths = new List<string>();
    public List<string> openPaths = new List<string>();
    public List<GameObject> openTars = new List<GameObject>();
    public List<GameObject> closeTars = new List<GameObject>();
    public bool doFade;
    public bool doScale;
    bool _finish;

    private void Start()
    {
        foreach (var item in targets)
        {
            ClickToChangeColor.AddClickToColor(item, this, colors);
        }
    }

    public void OpenDoor()
    {
        if (_finish) return;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i].GetComponent<ClickToChangeColor>().x != correctKey[i]) return;
        }
        if (!Steps.CheckStep(step_Need)) return;
        _finish = true;
        if (!string.IsNullOrEmpty(step_Add))
        {
            Steps.AddStep(step_Add);
        }
        ShowAndHide.ShowHide(sceneName, closePaths, openPaths, openTars, closeTars, doFade, doScale);
        SoundsManager.PlaySound_OpenDoor();
    }
}
