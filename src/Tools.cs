/*
 * Runs the tool bar. Awake publishes the instance and finds the slot container and the bag, and
 * InitTool fills slots from a Resources prefab. The static usingTool holds the selected slot,
 * which other scripts read by name. UseTool flies that slot's icon to a clicked object, waits,
 * returns or destroys it depending on remaining uses, then runs the caller's action. Awake must
 * run before any static call that reaches ToolRoot or instance.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tools : MonoBehaviour
{
    public static Tools instance;
    public static Transform ToolRoot;
    public Transform rightTool;
    public Transform hide;
    public static Transform usingTool = null;

    public Transform readingGlass;

    public static Transform bag;
    

    /// <summary>
    /// Grey at alpha 135 of 255, about 53% opaque, marks slots that aren't selected.
    /// </summary>
    public static Color32 unUsingColor = new Color32(135, 135, 135, 135);


    private int useTimes;

    void Awake()
    {
        instance = transform.GetComponent<Tools>();
        ToolRoot = transform.Find("Viewport/Content");
        bag = GameObject.Find("/Canvas/Panel/Bag").transform;
        hide.GetComponent<Button>().onClick.AddListener(HideToolPane);
        // HideToolPane is also subscribed to EachSecondsDo.DoSeconds3_NotDoing, so that event
        // closes the panel too.
        EachSecondsDo.DoSeconds3_NotDoing += HideToolPane;
    }

    public void ShowToolPanel()
    {
        // DOKill(false) stops a running hide tween without jumping to its end. The width is then
        // reset to zero and grows elastically to full over 0.6 s.
        rightTool.DOKill(false);
        rightTool.localScale = new Vector3(0f, rightTool.localScale.y, 1f);
        rightTool.DOScaleX(1f, 0.6f).SetEase(Ease.OutElastic);
        SoundsManager.PlaySound_OpenDoor();
    }

    public void HideToolPane()
    {
        rightTool.DOKill(false);
        rightTool.DOScaleX(0f, 0.4f).SetEase(Ease.InCubic);
    }

    public static void InitTool(string name, string spriteName, ToolType t, int times = 1, string combineName = "", string readName = "")
    {        
        var tool = Instantiate(Resources.Load("Tools/Tool") as GameObject, ToolRoot, false);
        tool.name = name;
        // Child 0 holds the icon; UseTool later lifts that same child out of the slot.
        tool.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Tools/" + spriteName);
        tool.GetComponent<Image>().color = unUsingColor;
        var clickManager = tool.GetComponent<ClickOnTools>();
        clickManager.SetUseTimes(times);
        clickManager.combineName = combineName;
        clickManager.SetToolType(t);
        clickManager.readName = readName;
    }
    
    public static void CleanToolsColor()
    {
        if( usingTool != null)
        {
            usingTool.GetComponent<Image>().color = unUsingColor;
        }
    }
    

    public static string GetUsingName()
    {
        return usingTool == null ? string.Empty : usingTool.name;       
    }

    public void UnUsingTools()
    {
        if (usingTool != null)
        {
            usingTool.GetComponent<Image>().color = unUsingColor;
            usingTool = null;
        }        
    }
    
    public void ReadTool()
    {
        if(usingTool == null)
        {
            return;
        }

        PanelManager.UnLoadUsingTools(true);
        PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);

        var tool = PanelManager.GetInstance().Load("UsingThings", usingTool.GetComponent<ClickOnTools>().readName, PanelManager.GetInstance().usingRoot);
        tool.transform.DOKill(false);
        tool.SetActive(true);
        tool.transform.localScale = Vector3.zero;
        tool.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
    }

    public static void UseTool(Transform clickTr, float stayTime, Action ac)
    {
        instance.readingGlass.gameObject.SetActive(false);
        instance.readingGlass.SetParent(instance.transform);
        // The selected slot is captured locally, so the callbacks act on it even if the selection
        // changes mid-animation.
        var toolUse = usingTool;
        var tr = toolUse.GetChild(0);
        tr.SetParent(PanelManager.panel);

        tr.DOMove(clickTr.position, 0.2f, false).SetEase(Ease.OutQuint).OnKill(() =>
        {
            // This tween's kill after stayTime seconds triggers the rest, and the icon stays at
            // the target meanwhile.
            tr.DOScaleZ(1f, stayTime).OnKill(() =>
            {
                // With one use or fewer left, the icon is destroyed; otherwise it returns to the
                // slot at zero offset and unit scale. The use count drops only after the caller's
                // action has run.
                if (toolUse.GetComponent<ClickOnTools>().useTimes <= 1)
                {
                    Destroy(tr.gameObject);                    
                }
                else
                {
                    tr.SetParent(toolUse);
                    tr.localPosition = Vector3.zero;
                    tr.localScale = Vector3.one;
                }
                if (ac != null) ac();
                toolUse.GetComponent<ClickOnTools>().DecreaseUseTims();
            });
        });                        
    }
    
}
