/*
 * Lets the player apply several tools, one per click, to one UI object. Each matched tool slot
 * reveals and removes the objects at the same index in the parallel lists. Once every slot has
 * been used, the final lists are applied, a step is added and the object deletes itself. Progress
 * survives reloads through PlayerPrefs keys built from the object's name, and the reveals and
 * path-based removals are recorded with GameSave.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PutPicsWithTools : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Required tools, one per use. The lists below are read by the same index, and a list shorter
    /// than this one simply has no entry for the later slots.
    /// </summary>
    public List<string> usingToolNames = new List<string>();
    public string step_Add;

    //go>setactive
    public List<GameObject> openTars = new List<GameObject>();
    public List<GameObject> closeTars = new List<GameObject>();
    public List<GameObject> finalOpenTars = new List<GameObject>();
    public List<GameObject> finalCloseTars = new List<GameObject>();
    //path
    public string sceneName;
    public List<string> openTarsPaths = new List<string>();
    public List<string> closeTarsPaths = new List<string>();
    public List<string> finalOpenTarsPaths = new List<string>();
    public List<string> finalCloseTarsPaths = new List<string>();


    /// <summary>
    /// When set, the search resumes from the saved index, so the tools are used in list order;
    /// otherwise every click searches the whole list.
    /// </summary>
    public bool SameTool;


    /// <summary>
    /// remainTimes counts the uses still needed; fadeTime is the length of the alpha fade for
    /// revealed targets.
    /// </summary>
    private int remainTimes; public float fadeTime = 0.6f;

    /// <summary>
    /// index is where the next search starts; NotFade reveals targets without fading their Image.
    /// </summary>
    private int index; public bool NotFade;

    private void Start()
    {
        remainTimes = usingToolNames.Count;
        // PlayerPrefs.GetInt returns 0 for a missing key, and a stored 0 is treated the same way,
        // so the list length is used in that case.
        index = PlayerPrefs.GetInt(name + "index");
        if (PlayerPrefs.GetInt(name + "remainTimes") != 0)
        {
            remainTimes = PlayerPrefs.GetInt(name + "remainTimes");
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        //数据初始化
        if (!SameTool)
        {
            index = 0;
        }

        //减除所有道具
        for (int i = index; i < usingToolNames.Count; i++)
        {
            //根据tools中不同道具填写进备用数组中，依照备用数组对应改变
            if (string.Equals(Tools.GetUsingName(), usingToolNames[i]))
            {
                // index advances by one per matched use, not to i + 1. Example: with SameTool set
                // and usingToolNames {nail, nail, nail}, the first click matches at 0 and saves
                // index 1, and the next click starts its search at 1.
                index++;
                PlayerPrefs.SetInt(name + "index", index);
                // Consumes one use of the held tool through its ClickOnTools component.
                Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
                if (openTars.Count > i)
                {
                    openTars[i].SetActive(true);
                    if (!NotFade)
                    {
                        openTars[i].GetComponent<Image>().DOFade(1f, fadeTime);
                    }
                    GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(openTars[i].transform));
                }
                if (closeTars.Count > i)
                {
                    Destroy(closeTars[i]);
                }

                if (!string.IsNullOrEmpty(sceneName))
                {
                    if (openTarsPaths.Count > i)
                    {
                        PanelManager.mainRoot.Find(sceneName + "/" + openTarsPaths[i]).gameObject.SetActive(true);
                        GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + openTarsPaths[i]);
                    }
                    if (closeTarsPaths.Count > i)
                    {
                        Destroy(PanelManager.mainRoot.Find(sceneName + "/" + closeTarsPaths[i]).gameObject);
                        GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + closeTarsPaths[i]);

                    }
                }


                // 减除剩余打开次数
                remainTimes--;
                // Example: three tools give remainTimes 3; the third matching click brings it to 0
                // and runs the final block below.
                PlayerPrefs.SetInt(name + "remainTimes", remainTimes);
                // 判断是否可以进行结尾，如果可以，开始
                if (remainTimes < 1)
                {
                    if (!string.IsNullOrEmpty(step_Add))
                    {
                        Steps.AddStep(step_Add);
                    }
                    if (finalOpenTars.Count > 0)
                    {
                        for (int j = 0; j < finalOpenTars.Count; j++)
                        {
                            finalOpenTars[j].SetActive(true);
                            GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(finalOpenTars[j].transform));
                        }
                    }
                    if (finalCloseTars.Count > 0)
                    {
                        for (int j = 0; j < finalCloseTars.Count; j++)
                        {
                            Destroy(finalCloseTars[j]);
                            // Destroy takes effect only at the end of the frame, so the transform
                            // can still be read to build the save path.
                            GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(finalCloseTars[j].transform));
                        }
                    }
                    if (!string.IsNullOrEmpty(sceneName))
                    {
                        if (finalOpenTarsPaths.Count > 0)
                        {
                            for (int j = 0; j < finalOpenTarsPaths.Count; j++)
                            {
                                PanelManager.mainRoot.Find(sceneName + "/" + finalOpenTarsPaths[j]).gameObject.SetActive(true);
                                GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + finalOpenTarsPaths[j]);
                            }
                        }
                        if (finalCloseTarsPaths.Count > 0)
                        {
                            for (int j = 0; j < finalCloseTarsPaths.Count; j++)
                            {
                                Destroy(PanelManager.mainRoot.Find(sceneName + "/" + finalCloseTarsPaths[j]).gameObject);
                                GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + finalCloseTarsPaths[j]);
                            }
                        }
                    }
                    // The object deletes itself once all uses are spent, and its deletion is saved
                    // from the same still-valid transform.
                    Destroy(gameObject);
                    GameSave.instance.SaveDeletePath(transform);
                }
                // Only one tool slot is used per click.
                break;
            }
        }
    }
}
