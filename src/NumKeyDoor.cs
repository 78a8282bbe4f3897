using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Code lock of Text digits; after each change the digits' texts, joined, are tested against
/// correctKey.
/// </summary>
public class NumKeyDoor : MonoBehaviour
{
    public List<GameObject> nums = new List<GameObject>();
    public string correctKey;
    /// <summary>
    /// With entries, each digit cycles through these strings (ClickToChangeText) instead of 0 to 9.
    /// </summary>
    public List<string> strs = new List<string>();
    /// <summary>
    /// One panel per digit, same index. With panels, a click turns the digit's panel by rotateAngle
    /// and steps the digit when the turn ends.
    /// </summary>
    public List<Transform> keysPanels = new List<Transform>();
    public float rotateAngle;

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
        foreach (var item in nums)
        {
            if (strs.Count > 0)
            {
                ClickToChangeText.AddClickToChangeText(item, this, strs);
            }
            else
            {
                ClickToChangeNum.AddClickToChangeNum(item, this);
            }
        }
    }

    public void RotatePanel(GameObject num)
    {
        Transform panel = keysPanels[nums.IndexOf(num)];
        panel.DOKill(true);
        panel.DORotate(new Vector3(0, 0, panel.eulerAngles.z + rotateAngle), 0.1f).OnComplete(() =>
        {
            ClickToChangeNum.ChangText(num.transform);
            UpdateNowKey();
        });
    }

    public void UpdateNowKey()
    {
        if (_finish) return;
        string nowKey = string.Empty;
        foreach (var item in nums)
        {
            nowKey += item.GetComponent<Text>().text;
        }
        if (nowKey != correctKey || !Steps.CheckStep(step_Need)) return;
        _finish = true;
        if (!string.IsNullOrEmpty(step_Add))
        {
            Steps.AddStep(step_Add);
        }
        ShowAndHide.ShowHide(sceneName, closePaths, openPaths, openTars, closeTars, doFade, doScale);
        SoundsManager.PlaySound_OpenDoor();
    }
}
