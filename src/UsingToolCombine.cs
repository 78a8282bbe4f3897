/*
 * Applies one stage per matching tool click. When the selected tool's name equals an entry in
 * usingToolNames, that entry's open and close targets and paths are applied and saved, and one use
 * of the tool is spent. After as many matches as there are names, the step is added, the final
 * targets and paths are applied, and this object removes itself.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UsingToolCombine : MonoBehaviour, IPointerClickHandler
{

    public List<string> usingToolNames;
    public string step_Add;
    public List<GameObject> openTars, closeTars;
    public List<GameObject> finalOpenTars, finalCloseTars;
    public string sceneName;
    public List<string> openTarsPaths, closeTarsPaths, finalOpenTarsPaths, finalCloseTarsPaths;
    
    /// <summary>
    /// When set, each click resumes the search from index, so a repeated name matches the next
    /// unused entry; otherwise every click searches from the start.
    /// </summary>
    public bool SameTool;

    /// <summary>
    /// Counts the matches still needed, starting at the number of names.
    /// </summary>
    private int remainTimes;

    public float fadeTime = 0.6f;

    private int index;

    public bool NotFade;

    void Start ()
    {
        remainTimes = usingToolNames.Count;
    }
    

    public void OnPointerClick(PointerEventData eventData)
    {
        // Example with names Key, Key: with SameTool off, the second Key click matches entry 0
        // again and returns because its target is already active. With SameTool on, index is 1 and
        // entry 1 is used.
        if(!SameTool)
        {
            index = 0;
        }

        for (int i = index; i < usingToolNames.Count; i ++)
        {
            if (Tools.GetUsingName().Equals(usingToolNames[i]))
            {
                // An already active open target marks the entry as done, so the click ends without
                // spending a tool use.
                if(openTars[i].activeInHierarchy)
                {
                    return;
                }

                // index rises by one per match, not to i + 1.
                index++;

                Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();

                if (openTars.Count > i)
                {
                    GameSave.instance.SaveOpenPath(openTars[i].transform);
                    openTars[i].SetActive(true);
                    if(NotFade == false)
                        openTars[i].GetComponent<Image>().DOFade(1f, fadeTime);
                }

                if (closeTars.Count > i)
                {
                    // Destroy takes effect at the end of the frame, so the transform can still be
                    // read for the save record.
                    Destroy(closeTars[i]);
                    GameSave.instance.SaveDeletePath(closeTars[i].transform);
                }

                // Paths resolve under mainRoot as sceneName/path and are saved with a Mains/
                // prefix.
                if(!string.IsNullOrEmpty(sceneName))
                {
                    if(openTarsPaths.Count > i)
                    {
                        PanelManager.mainRoot.Find(sceneName + "/" + openTarsPaths[i]).gameObject.SetActive(true);
                        GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + openTarsPaths[i]);
                    }
                    if(closeTarsPaths.Count > i)
                    {
                        Destroy(PanelManager.mainRoot.Find(sceneName + "/" + closeTarsPaths[i]).gameObject);
                        GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + closeTarsPaths[i]);
                    }
                }

                remainTimes--;
                // Until the last match, handling stops here and waits for the next click.
                if (remainTimes >= 1) break;

                if(!string.IsNullOrEmpty(step_Add))
                {
                    Steps.AddStep(step_Add);
                }

                if (finalOpenTars.Count > 0)
                {
                    for (int j = 0; j < finalOpenTars.Count; j++)
                    {
                        finalOpenTars[j].SetActive(true);
                        GameSave.instance.SaveOpenPath(finalOpenTars[j].transform);
                    }
                }

                if (finalCloseTars.Count > 0)
                {
                    for (int k = 0; k < finalCloseTars.Count; k++)
                    {
                        Destroy(finalCloseTars[k]);
                        GameSave.instance.SaveDeletePath(finalCloseTars[k].transform);
                    }
                }

                if (!string.IsNullOrEmpty(sceneName))
                {
                    if(finalOpenTarsPaths.Count > 0)
                    {
                        for (int j = 0; j < finalOpenTarsPaths.Count; j++)
                        {
                            PanelManager.mainRoot.Find(sceneName + "/" + finalOpenTarsPaths[j]).gameObject.SetActive(true);
                            GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + finalOpenTarsPaths[j]);
                        }
                    }
                    if(finalCloseTarsPaths.Count > 0)
                    {
                        for (int j = 0; j < finalCloseTarsPaths.Count; j++)
                        {
                            Destroy(PanelManager.mainRoot.Find(sceneName + "/" + finalCloseTarsPaths[j]).gameObject);
                            GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + finalCloseTarsPaths[j]);
                        }
                    }
                }
                Destroy(this.gameObject);
                GameSave.instance.SaveDeletePath(this.transform);
                break;
                                
            }
            else
            {
                // Non-matching entries are only logged as current name:required name, and the loop
                // moves on.
                Debug.Log(Tools.GetUsingName() + ":" + usingToolNames[i]);
            }
        }                
    }
}
