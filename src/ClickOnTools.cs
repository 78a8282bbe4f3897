/*
 * Handles clicks on a tool icon by toggling it as the single selected tool in Tools and
 * recolouring it. For an openable tool, the click also shows a pop-in preview under PanelManager's
 * usingRoot. The reading glass appears only for readable tools. The class also tracks the uses
 * left, destroying the icon when they run out and saving tool state after each use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickOnTools : MonoBehaviour , IPointerClickHandler{
    /// <summary>
    /// When this is non-empty, opening the tool shows the prefab with this name instead of its own,
    /// so several tools can share one preview.
    /// </summary>
    public string combineName = string.Empty;
    public string readName = string.Empty;
    /// <summary>
    /// Marks the tool that first created the shared preview, and only that tool reloads the preview
    /// while it exists.
    /// </summary>
    private bool _combineMain;
    [HideInInspector]
    public int useTimes = 1;
    public ToolType _type;
    public void OnPointerClick (PointerEventData eventData) {
        Tools.CleanToolsColor();
        // Clicking the selected tool deselects it, and clicking any other tool selects this one.
        // CleanToolsColor runs first so that only this icon's colour is set afterwards.
        Tools.usingTool = Tools.usingTool == transform ? null : transform;
        if (Tools.usingTool == transform) {
            transform.GetComponent<Image>().color = Color.white;
        } else {
            transform.GetComponent<Image>().color = Tools.unUsingColor;
        }
        if (_type == ToolType.CanOpen) {
            PanelManager.UnLoadUsingTools(true);
            GameObject usedT = null;
            // True when no child of usingRoot has the combined name yet.
            bool _isFirst = PanelManager.GetInstance().usingRoot.Find(combineName) == null;
            // Plain tools, and the first opener of a combined preview, take this branch. Once the
            // combined preview exists, it is reloaded only if this tool is the one that created
            // it.
            if (combineName == string.Empty || _isFirst) {
                if (Tools.usingTool == transform) {
                    if (combineName != string.Empty && _isFirst) {
                        _combineMain = true;
                        usedT = PanelManager.GetInstance().Load("UsingThings", combineName, PanelManager.GetInstance().usingRoot);
                    } else {
                        // When no prefab under UsingThings matches this object's name, the generic
                        // Papers prefab is loaded and given the Tools sprite with the same name.
                        if (Resources.Load("UsingThings/" + name) == null){
                            usedT = PanelManager.GetInstance().Load("UsingThings", "Papers", PanelManager.GetInstance().usingRoot);
                            usedT.GetComponent<Image>().sprite = Resources.Load<Sprite>("Tools/" + name);
                        } else {
                            usedT = PanelManager.GetInstance().Load("UsingThings", name, PanelManager.GetInstance().usingRoot);
                        }
                    }
                    // Killing running tweens before scaling from zero lets quick re-clicks restart
                    // the OutBack pop-in cleanly.
                    usedT.transform.DOKill();
                    PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);
                    usedT.gameObject.SetActive(true);
                    usedT.transform.localScale = Vector3.zero;
                    usedT.transform.DOScale(Vector3.one, .6f).SetEase(Ease.OutBack);
                } else {
                    // Deselecting an openable tool hides its preview.
                    PanelManager.UnLoadUsingTools(false);
                }
                SoundsManager.PlaySound_OpenTool();
            } else {
                if (_combineMain) {
                    PanelManager.UnLoadUsingTools(false);
                    if (Tools.usingTool == transform) {
                        usedT = PanelManager.GetInstance().Load("UsingThings", combineName, PanelManager.GetInstance().usingRoot);
                    }
                    PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);
                    if (usedT != null) {
                        usedT.gameObject.SetActive(true);
                        usedT.transform.localScale = Vector3.zero;
                        usedT.transform.DOKill();
                        usedT.transform.DOScale(Vector3.one, .6f).SetEase(Ease.OutBack);
                    }
                }
            }
        } else {
            SoundsManager.PlaySound_UseTool();
        }
        // The reading glass state follows the last clicked tool's type, whether that click
        // selected or deselected it.
        if (_type == ToolType.CanRead) {
            Tools.instance.readingGlass.gameObject.SetActive(true);
        } else {
            Tools.instance.readingGlass.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// With useTimes at 1, one call drops it to 0 and destroys the icon. Unity defers Destroy to
    /// the end of the frame, so the save below still runs first.
    /// </summary>
    public void DecreaseUseTims () {
        useTimes--;
        if (useTimes < 1) {
            Destroy(gameObject);
        }
        GameSave.instance.SaveTools();
    }
    public void SetUseTimes (int times) {
        useTimes = times;
    }
    public void SetToolType (ToolType t) {
        _type = t;
    }
    public ToolType GetToolType () {
        return _type;
    }
}
