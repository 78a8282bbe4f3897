/*
 * Implements a rotation lock: each object in gos gets a ClickToRotate linked back here, and each
 * UpdateNowKeys call reads their current angles into nowKeys and tries to open. Opening needs
 * every angle within x degrees of correctKeys and the step prerequisites met. It then adds a step,
 * runs ShowAndHide.ShowHide, plays a sound, freezes the rotators and destroys the named tools.
 */
using System.Collections.Generic;
using UnityEngine;

public class RotateKeyDoor : MonoBehaviour
{
    [SerializeField, Tooltip("旋转的角度")] public float rotateAngle;//旋转角度

    public List<GameObject> gos = new List<GameObject>();
    public float[] correctKeys;
    [HideInInspector] //将它设置为[HideInInspector] 这样就不会从Inspector里面暴露变量
    public float[] nowKeys;//记录物品，开门时调用

    public float x = 1f;

    public string Step_Add = string.Empty;


    public bool IsDestory = true;

    public bool jugement;

    public List<string> step_Need = new List<string>();

    public List<GameObject> closeTars = new List<GameObject>();
    public List<GameObject> openTars = new List<GameObject>();
    public string sceneName;
    public List<string> closeSceneNames = new List<string>();
    public List<string> openSceneNames = new List<string>();

    public bool doScale = true;
    public bool doFade;
    public List<string> destoryToolsNames = new List<string>();

    private void Start()
    {
        foreach (var item in gos)
        {
            ClickToRotate.AddClickToRotate(item, rotateAngle, this);
        }
        // nowKeys has one slot per correct key, and UpdateNowKeys reads that many entries of gos,
        // so gos needs at least correctKeys.Length objects.
        nowKeys = new float[correctKeys.Length];
    }
    //只做 OpenDoor前 方向记录，点击之后会将方案写入nowKeys数组中
    public void UpdateNowKeys()
    {
        SoundsManager.PlaySound_Key();
        for (int i = 0; i < nowKeys.Length; i++)
        {
            nowKeys[i] = gos[i].GetComponent<ClickToRotate>().nowRotate;
        }
        OpenDoor();
    }
    /// <summary>
    /// 判断当前方案是否匹配，如果方案数量不同，则直接返回false，不需要执行if循环
    /// </summary>
    private bool EqualFloat(float[] a, float[] b, float x)
    {
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
        {
            // Differences of 360 or more also count as equal. Example with x = 1: 90 vs 90.5
            // passes, 90 vs 180 fails, and 0 vs 360 passes.
            if (Mathf.Abs(a[i] - b[i]) > x && Mathf.Abs(a[i] - b[i]) < 360)
                return false;
        }
        return true;
    }
    /// <summary>
    /// 将当前的旋转记录与correctKeys进行对比。如果正确，开门。开门之后各图片的ClickToRotate标记为完成，无法继续点击
    /// </summary>
    private void OpenDoor()
    {
        // The concatenated angles are only logged.
        string nowkeyCode = "";
        for (int i = 0; i < nowKeys.Length; i++)
        {
            nowkeyCode += nowKeys[i];
            Debug.Log(nowkeyCode);
        }
        //判断数值相等
        if (correctKeys.Length>0&&!EqualFloat(correctKeys, nowKeys, x))
        {
            return;
        }
        // Reached when the angles match or when correctKeys is empty; an empty correctKeys lets
        // any update open the lock.
        Debug.Log("pass");
        {
            // A failed step check returns before the rotators are frozen, so the player can keep
            // turning and retry.
            if (step_Need.Count > 0 && !Steps.CheckStep(step_Need))
            {
                return;
            }
            if (!string.IsNullOrEmpty(Step_Add))
            {
                Steps.AddStep(Step_Add);
            }
            ShowAndHide.ShowHide(sceneName, closeSceneNames, openSceneNames, openTars, closeTars, doFade, doScale);
            SoundsManager.PlaySound_OpenDoor();
            for (int i = 0; i < gos.Count; i++)
            {
                gos[i].GetComponent<ClickToRotate>().finish = true;
            }
            if (destoryToolsNames.Count > 0)
            {
                foreach (var item in destoryToolsNames)
                {
                    Destroy(Tools.ToolRoot.Find(item).gameObject);
                }
            }
        }
    }
}
