/*
 * Turns a UI image into a collectable item. A click, or a timer when autoPickupTime is zero or
 * more, runs PickupDo: it checks step and tool requirements, records the change through GameSave
 * and flies the image, or its first child, to the bag. When the flight ends, AfterDeal applies the
 * configured scene changes, registers the item through Tools.InitTool and saves the tools. It then
 * destroys the item or, with save off, returns it hidden to where it started, using the rawParent
 * and rawPos captured in Start.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PickUpTool : MonoBehaviour, IPointerClickHandler
{
    public List<string> step_Need;
    public string toolInScenePath = string.Empty;
    public float autoPickupTime = -1;
    public string readName = string.Empty;
    public string combineName = string.Empty;
    public int useTimes = 1;
    public ToolType type;
    public List<GameObject> close;
    public List<GameObject> open;
    public string usingName = string.Empty;
    public string dealSceneName;
    public List<string> closeLoadPath;
    public List<string> openLoadPath;
    public string spriteName = string.Empty;
    public string step_Add = string.Empty;
    public int dealCount = -1;
    public bool save = true;
    public List<string> destoryToolNames;
    public Sprite pickSpirte;
    public bool closeUsing = false;
    public List<string> closeDeal;
    public List<string> openDeal;
    bool finish = false;
    Transform moveTr;
    Transform rawParent;
    Vector3 rawPos;
    Color rawColor;
    Vector3 moveLocalPos;
    Color moveColor;
    #region 点击拾取事件
    void Start()//有自动拾取
    {
        if (autoPickupTime >= 0)
        {
            GetComponent<Image>().raycastTarget = false;
            if (transform.childCount > 0)
            {
                transform.GetChild(0).GetComponent<Image>().raycastTarget = false;
            }
            // Both images stop taking raycasts, so a click cannot start a second pickup before the
            // timed one.
            Invoke("PickupDo", autoPickupTime);
        }
        rawParent = transform.parent;
        rawPos = transform.position;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Items with a timer ignore clicks; the default autoPickupTime of -1 means click only.
        if (autoPickupTime < 0)
        {
            PickupDo();
        }
    }
    /// <summary>
    /// 动画执行
    /// </summary>
    public void PickupDo()
    {
        // finish only blocks a second run when step_Need has entries. Otherwise, switching the
        // raycast off below is what keeps clicks from repeating.
        if (step_Need.Count > 0)
        {
            if (!Steps.CheckStep(step_Need) || finish)
            {
                return;
            }
        }
        // An item bound to usingName is only collected while that tool is the one in use.
        if (usingName != string.Empty && Tools.GetUsingName() != usingName)
        {
            return;
        }
        if (toolInScenePath != string.Empty)
        {
            var go = PanelManager.mainRoot.Find(toolInScenePath);
            if (go != null)
            {
                Destroy(go.gameObject);
                GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(go));
            }
        }
        finish = true;
        SoundsManager.PlaySound_Pick();
        
        if (!string.IsNullOrEmpty(step_Add))
        {
            Steps.AddStep(step_Add);
        }

        if (type == ToolType.CanOpen)//能打开箱子则不能拿走
        {
            Steps.AddStep(name);
        }
        transform.DOKill(false);
        GetComponent<Image>().raycastTarget = false;
        // With save true the item is recorded as deleted; otherwise it is recorded as set
        // inactive, matching the hide-and-return path in AfterDeal.
        if (save)
        {
            GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(transform));
        }
        else
        {
            GameSave.instance.SaveSetFalse(GameSave.GetEntirePath(transform));
        }

        DestoryTool();
        moveTr = transform;
        rawColor = GetComponent<Image>().color;
        // With a child, the parent image turns transparent and stays put while only the child
        // flies. The child's local position and colour are kept so AfterDeal can put it back.
        if (transform.childCount > 0)
        {
            transform.GetComponent<Image>().color = Color.clear;
            moveTr = transform.GetChild(0);
            moveTr.GetComponent<Image>().raycastTarget = false;
        }
        moveLocalPos = moveTr.localPosition;
        moveColor = moveTr.GetComponent<Image>().color;
        // Reparenting to the panel takes the flying image out of its container, and the rotation
        // is cleared so it moves upright.
        moveTr.SetParent(PanelManager.panel);
        moveTr.rotation = Quaternion.Euler(Vector3.zero);
        DoMove(moveTr);
        // DealCount runs right after the reparent, so when the item itself flies, rawParent has
        // already lost it. For example, dealCount 0 triggers once the last item of a container
        // flies out and the others are gone.
        DealCount();
    }

    private void DealCount()
    {
        if (dealCount >= 0)
        {
            if (rawParent.childCount == dealCount)
            {
                if (closeDeal.Count > 0)
                {
                    foreach (var item in closeDeal)
                    {
                        // closeDeal and openDeal paths are looked up under PanelManager.panel, so
                        // a path into a scene starts with Mains/. Paths not found are skipped and
                        // not saved.
                        var go = PanelManager.panel.Find(item);
                        if (go != null)
                        {
                            Destroy(go.gameObject);
                            GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(go));
                        }
                    }
                }
                if (openDeal.Count > 0)
                {
                    foreach (var item in openDeal)
                    {
                        var go = PanelManager.panel.Find(item);
                        if (go != null)
                        {
                            go.gameObject.SetActive(true);
                            GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(go));
                        }
                    }
                }
            }
            else
            {
                Debug.Log(transform.parent.childCount);
            }
        }
    }
    /// <summary>
    /// The image first moves to world (0,0), keeping its z, over 0.3 s while growing to 1.8 in 0.2
    /// s. When the growth ends it heads for Tools.bag, fading to 0.2 alpha and shrinking to 0.2
    /// over 0.3 s. AfterDeal runs when that shrink ends or is killed.
    /// </summary>
    private void DoMove(Transform tr)
    {
        if (pickSpirte != null)
        {
            tr.GetComponent<Image>().sprite = pickSpirte;
        }
        tr.DOMove(new Vector3(0, 0, tr.position.z), 0.3f);
        tr.DOScale(1.8f, 0.2f).OnKill(() =>
        {
            tr.DOMove(Tools.bag.position, 0.3f);
            tr.GetComponent<Image>().DOFade(0.2f, 0.3f).SetEase(Ease.Linear);
            tr.DOScale(0.2f, 0.3f).SetEase(Ease.Linear).OnKill(() =>
            {
                AfterDeal();
            });
        });
    }
    private void AfterDeal()
    {
        DoCloseOpen();
        // spriteName, when set, replaces the item's own name as InitTool's second argument.
        if (!string.IsNullOrEmpty(spriteName))
        {
            Tools.InitTool(name, spriteName, type, useTimes, combineName, readName);
        }
        else
        {
            Tools.InitTool(name, name, type, useTimes, combineName, readName);
        }
        GameSave.instance.SaveTools();//初始化保存工具

        DoPathCloseOpen();

        if (closeUsing)
        {
            PanelManager.UnLoadUsingTools(false);
        }
        if (save)
        {
            // A flown child now sits under the panel, not under this object, so it needs its own
            // Destroy.
            Destroy(moveTr.gameObject);
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // An unsaved item returns to its original place hidden and clickable again, with its own
            // colour, and a child that flew goes back under it.
            transform.SetParent(rawParent);
            transform.position = rawPos;
            transform.localScale = Vector3.one;
            GetComponent<Image>().color = rawColor;
            if (moveTr != transform)
            {
                moveTr.SetParent(transform);
                moveTr.SetAsFirstSibling();
                moveTr.localPosition = moveLocalPos;
                moveTr.localScale = Vector3.one;
                moveTr.GetComponent<Image>().raycastTarget = true;
            }
            moveTr.GetComponent<Image>().color = moveColor;
            gameObject.SetActive(false);
            GetComponent<Image>().raycastTarget = true;
        }
    }

    private void DoPathCloseOpen()
    {
        // Paths are relative to dealSceneName under Mains. With dealSceneName Room and item Door,
        // Room/Door is searched under mainRoot and Mains/Room/Door is saved, even when the object
        // is not found.
        if (string.IsNullOrEmpty(dealSceneName))
        {
            return;
        }
        if (closeLoadPath.Count > 0)
        {
            foreach (var item in closeLoadPath)
            {
                var go = PanelManager.mainRoot.Find(dealSceneName + "/" + item);
                if (go != null)
                {
                    Destroy(go.gameObject);
                }
                GameSave.instance.SaveDeletePath("Mains/" + dealSceneName + "/" + item);
            }
        }
        if (openLoadPath.Count > 0)
        {
            foreach (var item in openLoadPath)
            {
                var go = PanelManager.mainRoot.Find(dealSceneName + "/" + item);
                if (go != null)
                {
                    go.gameObject.SetActive(true);
                }
                GameSave.instance.SaveOpenPath("Mains/" + dealSceneName + "/" + item);
            }
        }
    }

    private void DoCloseOpen()
    {
        if (open.Count > 0)
        {
            foreach (var item in open)
            {
                if (item != null)
                {
                    item.SetActive(true);
                    GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(item.transform));
                }
            }
        }
        if (close.Count > 0)
        {
            foreach (var item in close)
            {
                if (item != null)
                {
                    // Destroy takes effect at the end of the frame, so item.transform is still
                    // usable for the save path on the next line.
                    Destroy(item);  //关闭物体
                    GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(item.transform));
                }
            }
        }
    }
    private void DestoryTool()
    {
        if (destoryToolNames.Count > 0)
        {
            foreach (string item in destoryToolNames)
            {
                // Tools named here are removed from Tools.ToolRoot. Names not found are skipped,
                // and nothing is written to the save here.
                var tr = Tools.ToolRoot.Find(item);
                if (tr != null)
                {
                    Destroy(tr.gameObject);
                }
            }
        }
    }
    #endregion
}
