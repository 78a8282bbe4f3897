/*
 * Builds and drives the game's UI panels under the root object /Canvas/Panel. A lazily created
 * singleton caches the Mains, Secondary, Using, TipsRoot, ShopRoot and noVideoRoot containers.
 * Load puts a Resources prefab into one of them, or reactivates a child there that already has the
 * same name. Static helpers close those containers with DOTween scale and fade tweens, then
 * destroy or hide the children when the tweens end. The gold shop and no-video popups are built on
 * first use and reused later, and every static member depends on GetInstance having filled
 * instance and the roots.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
public class PanelManager : MonoBehaviour
{

    private static GameObject obj;//用来临时存储创建的游戏对象让脚本能够动态挂载
    public static Transform mainRoot;//大场景的跟节点
    public static Transform pageRoot;//小界面的跟节点
    public static Transform panel;
    public Transform usingRoot;
    public Transform tipsRoot;
    public Transform shopRoot;
    public Transform noVideoRoot;
    /// <summary>
    /// Only assigned inside GetInstance, so the static Unload methods below need a GetInstance call
    /// to have happened first, or they dereference null.
    /// </summary>
    private static PanelManager instance;

    public Transform closeSecondary = null, closeSecondaryBG = null;
    /// <summary>
    /// Stays true while a closeSecondary scale-out runs. UnLoadScenes returns early until that
    /// tween's OnKill clears it, so a second close cannot start meanwhile.
    /// </summary>
    private bool closingSecondary = false;
    [HideInInspector]
    public GameObject BackToMain;

    public static PanelManager GetInstance()//单例模式留静态接口
    {
        if (instance == null)
        {
            obj = new GameObject();//这些都是为了让Panelmanager能够动态挂载 
            obj.name = "UIPanelControl";//创建一个游戏对象
            instance = obj.AddComponent(typeof(PanelManager)) as PanelManager;//将脚本挂载到新建的游戏对象上 
            panel = GameObject.Find("/Canvas/Panel").transform;
            mainRoot = panel.Find("Mains");
            pageRoot = panel.Find("Secondary");
            instance.usingRoot = panel.Find("Using");
            instance.tipsRoot = panel.Find("TipsRoot");
            instance.shopRoot = panel.Find("ShopRoot");
            instance.noVideoRoot = panel.Find("noVideoRoot");
            instance.BackToMain = panel.Find("BackToMain").gameObject;
        }
        // This runs on every call, not only the first, so each GetInstance() in the methods below
        // also starts an unload of unused assets.
        Resources.UnloadUnusedAssets();//加载Panel也会创建新东西,加载完一个后要把不用的清除掉

        return instance;
    }
    public GameObject Load(string folderName, string name, Transform tr)
    {
        // Loading into the Secondary root shows the BackToMain button, instantiating it from
        // Resources under /Canvas/Panel if none is set. Loading into Mains first hides every scene
        // there, and any other root gets neither.
        if (tr == pageRoot)
        {
            if (BackToMain == null)
            {
                var bm = Instantiate(Resources.Load("BackToMain") as GameObject, GameObject.Find("/Canvas/Panel").transform, false);
                bm.name = "BackToMain";
                BackToMain = bm;
            }
            BackToMain.SetActive(true);
        }
        else 
        {
            if (tr == mainRoot)
            {
                UnLoadMain();
            }
        }

        GameObject go;
        // A child that already has this name is reused. That is why go.name is reset below:
        // Instantiate appends (Clone) to the name, and this Find would otherwise miss it next
        // time.
        var Pgo = tr.Find(name);//先查找要加载的东西是否存在
        go = Pgo == null ? null : Pgo.gameObject;

        if (go == null)//不存在则加载资源并实例化
        {
            if (string.IsNullOrEmpty(folderName))
            {
                // An empty folderName loads from the Resources root. Otherwise folderName Rooms
                // with name Hall loads the path Rooms/Hall.
                go = Instantiate(Resources.Load<GameObject>(name), tr, false);
            }
            else
            {
                go = Instantiate(Resources.Load<GameObject>(folderName + "/" + name), tr, false);
            }
        }
        tr.gameObject.SetActive(true);//不管存不存在不存在也新建好了,总之要显示
        go.gameObject.SetActive(true);
        go.name = name;

        // These three GameSave calls run after every Load, whether the object was new or reused,
        // and always in this order.
        GameSave.instance.OpenOjs();
        GameSave.instance.DeletOjs();
        GameSave.instance.FalseOjs();
        return go;
    }
    public static void UnLoadScenes()//卸载副界面
    {
        if (instance.closingSecondary)
        {
            return;
        }
        // With no single panel registered, the whole Secondary root is cleared. VagueMain fades
        // over 0.4 s and is then hidden, active children from index 1 on go through FadeTrs, and
        // BackToMain is hidden; the child at index 0 is never passed to FadeTrs.
        if (instance.closeSecondary == null)
        {
            Image ima = pageRoot.Find("VagueMain").GetComponent<Image>();
            ima.DOFade(0, 0.4f).OnKill(() =>
            {
                ima.gameObject.SetActive(false);
            });
            for (int i = 1; i < pageRoot.childCount; i++)
            {
                Transform child = pageRoot.GetChild(i);
                if (child.gameObject.activeInHierarchy)
                {
                    FadeTrs(child, false);
                }
            }
            instance.BackToMain.SetActive(false);
            return;
        }
        else
        {
            instance.closingSecondary = true;
            Transform tr = instance.closeSecondary;
            // Killing older tweens first stops a running scale-in from fighting the 0.2 s
            // scale-out. The field is cleared before the tween, so the next close takes the
            // whole-root branch.
            tr.DOKill(false);
            instance.closeSecondary = null;
            tr.DOScale(0, 0.2f).OnKill(() =>
            {
                tr.gameObject.SetActive(false);
                instance.closingSecondary = false;
            });
        }
        if (instance.closeSecondaryBG != null)
        {
            var ima = instance.closeSecondaryBG.GetComponent<Image>();
            instance.closeSecondaryBG = null;
            ima.DOKill(false);
            // The colour is captured before the fade and put back once the image is hidden, so the
            // next time it is shown it has its original alpha again.
            var rawColor = ima.color;
            ima.DOFade(0, 0.2f).SetEase(Ease.Linear).OnKill(() =>
            {
                ima.color = rawColor;
                ima.gameObject.SetActive(false);
            });
        }
    }
    /// <summary>
    /// Fades a visible element and, recursively, all its descendants over 0.4 s. Only the top call
    /// passes active false, so only that element is destroyed; descendants just get their colour
    /// back and go away with it.
    /// </summary>
    static void FadeTrs(Transform tr, bool active)
    {
        if (tr.gameObject.activeInHierarchy)
        {
            MaskableGraphic ima = tr.GetComponent<MaskableGraphic>();
            ima.DOKill(false);
            if (ima != null)
            {
                var rawColor = ima.color;
                ima.DOColor(Color.clear, 0.4f).OnKill(()=> { if (!active) { Destroy(tr.gameObject); }
                ima.color = rawColor;
                });
            }
            else
            {
                // Without a graphic, the Z scale is tweened to 1 over the same 0.4 s and the
                // destroy waits for that tween. Unlike OnKill, OnComplete does not run if the
                // tween is killed early.
                tr.DOScaleZ(1, 0.4f).OnComplete(() => { if (!active) { Destroy(tr.gameObject); }
                });
            }
            if (tr.childCount > 0)
            {
                for (int i = 0; i < tr.childCount; i++)
                {
                    FadeTrs(tr.GetChild(i),true);
                }
            }
        }
    }


    /// <summary>
    /// Each active child of the Using root from index 1 on shrinks with InBack and is destroyed.
    /// Each finished tween also sets the root's active state to activeRoot, so with no active child
    /// the root is left as it was.
    /// </summary>
    public static void UnLoadUsingTools(bool activeRoot)
    {
        for (int i = 1; i < instance.usingRoot.childCount; i++)
        {
            Transform child = instance.usingRoot.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                child.DOScale(0, 0.4f).SetEase(Ease.InBack).OnKill(() =>
                {
                    Destroy(child.gameObject);
                    instance.usingRoot.gameObject.SetActive(activeRoot); 
                });
            }
        }
        if (Tools.usingTool == null || Tools.usingTool.GetComponent<ClickOnTools>().readName==string.Empty)
        {
            Tools.instance.readingGlass.gameObject.SetActive(false);
        }

    }
    public static void UnLoadMain()
    {
        for (int i = 0; i < mainRoot.childCount; i++)
        {
            mainRoot.GetChild(i).gameObject.SetActive(false);
        }
    }



    private Transform tr;
    public void ShowCreateGoldPanel()
    {
        Debug.Log("c");
        SoundsManager.PlaySound_OpenTool();
        UIDO.UpdateGoldText();
        GetInstance().shopRoot.gameObject.SetActive(true);
        tr = GetInstance().shopRoot.Find("CreateGoldPanel");


        // Button listeners are added only when the panel is first built, so reopening the reused
        // panel does not stack handlers. Loading into shopRoot triggers neither branch at the top
        // of Load.
        if (tr == null)
        {
            var go = GetInstance().Load("", "CreateGoldPanel", GetInstance().shopRoot);
            tr = go.transform;
            countText = tr.Find("Getting/Count").GetComponent<Text>();
            countText.text = "2";
            UpdateCountText();

            tr.Find("Video").GetComponent<Button>().onClick.AddListener(()=> 
            { 
                ClickWatchVedio(3);
            });
            tr.Find("PJ").GetComponent<Button>().onClick.AddListener(()=> 
            {
                if (PJSwitch.switchOpen)
                {
                    // With PJSwitch open, the PJ button adds 5 to the saved Counts, so 12 becomes
                    // 17. PJ is then stored as 6 and the button destroys itself.
                    PlayerPrefs.SetInt("Counts", PlayerPrefs.GetInt("Counts") + 5);
                }

                UIDO.ToPJ();
                PlayerPrefs.SetInt("PJ", 6);
                Destroy(tr.Find("PJ").gameObject);
            });
            tr.Find("PJ").gameObject.SetActive(false);
            tr.Find("Panel/Close").GetComponent<Button>().onClick.AddListener(()=> 
            {
                CloseGoldPanel();
            });
        }
        tr.gameObject.SetActive(true);
        // Every opening restarts from zero scale and grows to full size over 0.8 s with an
        // overshooting OutBack ease.
        tr.localScale = Vector3.zero;
        tr.DOScale(1, 0.8f).SetEase(Ease.OutBack);

        UpdateExplainText();
        if (tr.Find("PJ") != null)
        {
            var txt = tr.Find("PJ/Text").GetComponent<Text>();
            txt.font = Resources.Load<Font>("AaWanWan");
            if (PJSwitch.switchOpen)
            {
                txt.text = Language.PJToGetCoins();
            }
            else
            {
                txt.text = Language.PJToIfYouLike();
            }
            // The button is only shown while the saved PJ value is not 6.
            if (!tr.Find("PJ").gameObject.activeInHierarchy && PlayerPrefs.GetInt("PJ") != 6)
            {
                tr.Find("PJ").gameObject.SetActive(true);
            }
        }
    }

    public void hideNoVideoPanel()
    {
        nvp.DOScale(0, 0.5f).OnKill(() =>
            {
                Debug.Log(2);
                GetInstance().noVideoRoot.gameObject.SetActive(false);
                nvp.gameObject.SetActive(false);
            }).SetEase(Ease.InBack);
    }

    Transform nvp;
    public void ShowNoVideoPanel()
    {
        SoundsManager.PlaySound_OpenTool();
        GetInstance().noVideoRoot.gameObject.SetActive(true);
        nvp = GetInstance().noVideoRoot.Find("noVideoPanel");


        if (nvp == null)
        {
            var go = GetInstance().Load("", "noVideoPanel", GetInstance().noVideoRoot);
            nvp = go.transform;
            nvp.Find("Panel/close").GetComponent<Button>().onClick.AddListener(() =>
            {
                hideNoVideoPanel();
            });
           
        }
        nvp.gameObject.SetActive(true);
        nvp.localScale = Vector3.zero;
        nvp.DOScale(1, 0.8f).SetEase(Ease.OutBack);
    }











    private void ClickWatchVedio(int counts)
    {
        SoundsManager.PLaySound_Bubble();
        // When no reward video is ready, the no-video popup opens and the gold panel stays open.
        // Otherwise the video is shown with the gold callback, and the gold panel closes at once.
        if (!ADManager.Instance.IsRewardVideoReady)
        {
            GetInstance().ShowNoVideoPanel();
            return;
        }
        ADManager.Instance.ShowRewardVideo(() => 
        {
            getGold(3);
        });
        CloseGoldPanel();
    }

    private void CloseGoldPanel()
    {
        // This hides on OnComplete, so a kill before the 0.5 s end leaves the panel and shop root
        // active. The gold text refresh below runs immediately, not after the tween.
        tr.DOScale(0, 0.5f).OnComplete(() => 
        {
            GetInstance().shopRoot.gameObject.SetActive(false);
            tr.gameObject.SetActive(false);
        }).SetEase(Ease.InBack);
        UIDO.UpdateGoldText();
        Debug.Log("close");
    }


    private void UpdateExplainText()
    {
    }
    public void UpdateCountText()
    {
        countText.text = "3";
    }

    private Transform btn_videoPlayOut;
    private Text countText;
    /// <summary>
    /// 加金币方法
    /// </summary>
    /// <param name="num"></param>
    public void getGold(int num)
    {
        PlayerPrefs.SetInt("Counts", 999999999);
        UIDO.UpdateGoldText();
    }
}
