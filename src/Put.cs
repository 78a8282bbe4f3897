/*
 * Handles a click on a UI object. Once the step prerequisites and the required held tool are met,
 * it records a step and reveals or hides scene objects in two stages. OnPointerClick checks the
 * click and applies the path-based changes under PanelManager.mainRoot at once. It then runs
 * FirstFade, either directly or as the callback passed to Tools.UseTool. FirstFade fades showTars
 * in and hideTars out, and its fade callbacks call FinalFade, which handles finalShowTars and
 * finalHideTars only once per instance thanks to the hasWork flag. When save is set, each change
 * is written to GameSave, and destory chooses deletion over deactivation.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Put : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Length in seconds of every fade this component starts, in both stages and in the fade-out of
    /// willDisappear targets.
    /// </summary>
    public float showTime = 1f;
    /// <summary>
    /// Steps that Steps.CheckStep must accept before a click does anything beyond the click sound;
    /// an empty list means no prerequisite.
    /// </summary>
    public List<string> step_Need = new List<string>();
    /// <summary>
    /// Single tool name the held tool must match; it is ignored whenever usingNames has entries.
    /// </summary>
    public string usingName;
    /// <summary>
    /// Any one of these names matching the held tool lets the click through; this list takes
    /// precedence over usingName.
    /// </summary>
    public List<string> usingNames = new List<string>();
    public string step_Add;
    //go show> setactive up    
    public List<GameObject> showTars = new List<GameObject>();
    /// <summary>
    /// Objects faded out in the first stage; when a second stage exists, their actual hiding waits
    /// for FinalFade's callbacks.
    /// </summary>
    public List<GameObject> hideTars = new List<GameObject>();
    /// <summary>
    /// Second-stage targets, handled once by FinalFade after a first-stage fade finishes.
    /// </summary>
    public List<GameObject> finalShowTars = new List<GameObject>();
    public List<GameObject> finalHideTars = new List<GameObject>();

    //paths up
    public string sceneName = string.Empty;
    /// <summary>
    /// Child paths below sceneName under PanelManager.mainRoot, applied immediately on click
    /// without fading and saved as Mains/sceneName/path.
    /// </summary>
    public List<string> showPaths = new List<string>();
    public List<string> hidePaths = new List<string>();

    /// <summary>
    /// When set, shown targets fade back out and are destroyed after fading in, and they are not
    /// recorded as opened.
    /// </summary>
    public bool willDisappear = false;
    /// <summary>
    /// Name of a child of Tools.ToolRoot that is destroyed at the end of a successful click.
    /// </summary>
    public string DestoryToolName = string.Empty;

    /// <summary>
    /// Turns off raycasting on this object's Image after a successful click so later clicks no
    /// longer reach it; this expects an Image on the same object.
    /// </summary>
    public bool onlyOnce = true;
    /// <summary>
    /// Controls the GameSave records for opened, hidden and deleted objects; the SaveTools calls in
    /// the show-target callbacks run regardless of this flag.
    /// </summary>
    public bool save = true;
    /// <summary>
    /// Latch that makes FinalFade do its work once per instance, since several fade callbacks call
    /// it.
    /// </summary>
    private bool hasWork = false;

    /// <summary>
    /// Chooses Destroy over SetActive(false) for hidden paths and targets, and SaveDeletePath over
    /// SaveSetFalse for the matching save record.
    /// </summary>
    public bool destory;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The sound plays before any check, so rejected clicks are heard too.
        SoundsManager.PlaySound_PutOrDoor();
        if (step_Need.Count > 0 && !Steps.CheckStep(step_Need))
        {
            Debug.Log("Step not finish");
            return;
        }

        // Scans for the held tool name; the counter reaches the list length only when no entry
        // matched. Example: with usingNames {a, b} and b held, the scan passes on the second
        // entry; with c held, i reaches 2 and the click is dropped.
        if (usingNames.Count > 0)
        {
            var name = Tools.GetUsingName();
            int i = 0;
            foreach (var item in usingNames)
            {
                if (name == item)
                {
                    break;
                }
                i++;
                if (i >= usingNames.Count)
                {
                    return;
                }
            }
        }
        else if (!string.IsNullOrEmpty(usingName) && Tools.GetUsingName() != usingName)
        {
            return;
        }
        if (onlyOnce)
        {
            GetComponent<Image>().raycastTarget = false;
        }
        if (!string.IsNullOrEmpty(step_Add))
            Steps.AddStep(step_Add);
        // Path-based changes apply at once, before any fade starts.
        if (!string.IsNullOrEmpty(sceneName))
        {
            if (showPaths.Count > 0)
            {
                foreach (var item in showPaths)
                {
                    PanelManager.mainRoot.Find(sceneName + "/" + item).gameObject.SetActive(true);
                    if (save)
                    {
                        GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + item);
                    }
                }
            }
            if (hidePaths.Count > 0)
            {
                foreach (var item in hidePaths)
                {
                    // destory picks between removing the object and deactivating it, and the save
                    // record follows the same choice.
                    if (destory)
                    {
                        Destroy(PanelManager.mainRoot.Find(sceneName + "/" + item).gameObject);
                        if (save)
                        {

                            GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + item);
                        }
                    }
                    else
                    {
                        PanelManager.mainRoot.Find(sceneName + "/" + item).gameObject.SetActive(false);
                        if (save)
                        {
                            GameSave.instance.SaveSetFalse("Mains/" + sceneName + "/" + item);
                        }
                    }
                }
            }
        }



        // When a tool was required, the first stage starts through Tools.UseTool with FirstFade as
        // its callback instead of being called here.
        if (!string.IsNullOrEmpty(usingName) || usingNames.Count > 0)
        {
            Tools.UseTool(transform, 0.01f, FirstFade);
        }
        else
        {
            FirstFade();
        }

        // The named tool is removed right after Tools.UseTool or FirstFade returns, while fades
        // may still be running.
        if (!string.IsNullOrEmpty(DestoryToolName))
        {
            Destroy(Tools.ToolRoot.Find(DestoryToolName).gameObject);
        }
    }

    /// <summary>
    /// First stage. FinalFade is started only from the fade callbacks of targets that have an
    /// Image, so targets without one never trigger the second stage from here.
    /// </summary>
    private void FirstFade()
    {
        if (showTars.Count > 0)
        {
            foreach (var item in showTars)
            {
                if (item != null)
                {
                    // Targets that will be destroyed after showing are not recorded as opened.
                    if (!willDisappear && save)
                    {
                        GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(item.transform));
                    }
                    item.gameObject.SetActive(true);
                    Image imaShow = item.GetComponent<Image>();
                    if (imaShow != null)
                    {
                        // DOKill stops any tween already running on this Image before the new fade
                        // starts.
                        imaShow.DOKill();
                        // If the Image takes clicks, they are blocked during the fade and restored
                        // in the callback; OnKill fires when the tween ends, since DOTween kills
                        // finished tweens by default, and also when it is stopped early by DOKill.
                        if (imaShow.raycastTarget)
                        {
                            imaShow.raycastTarget = false;
                            imaShow.DOFade(1f, showTime).OnKill(() =>
                            {
                                imaShow.raycastTarget = true;
                                FinalFade();
                                // willDisappear chains a fade to alpha 0, then destroys the
                                // object.
                                if (willDisappear)
                                {
                                    imaShow.DOFade(0, showTime).OnKill(() =>
                                    {
                                        Destroy(imaShow.gameObject);
                                    });
                                }
                                GameSave.instance.SaveTools();
                            });
                        }
                        else
                        {
                            imaShow.DOFade(1f, showTime).OnKill(() =>
                            {
                                if (willDisappear)
                                {
                                    imaShow.DOFade(0, showTime).OnKill(() =>
                                    {
                                        Destroy(imaShow.gameObject);
                                    });
                                }
                                FinalFade();
                                GameSave.instance.SaveTools();
                            });
                        }
                    }
                }
            }
        }

        if (hideTars.Count > 0)
        {
            foreach (var hideTar in hideTars)
            {
                if (hideTar != null)
                {
                    // The save record is written before the fade, choosing deletion or
                    // deactivation the same way the callback does.
                    if (destory && save)
                    {
                        GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(hideTar.transform));
                    }
                    else if (save)
                    {
                        GameSave.instance.SaveSetFalse(GameSave.GetEntirePath(hideTar.transform));
                    }
                    Image ima = hideTar.GetComponent<Image>();
                    if (ima != null)
                    {
                        ima.DOKill();
                        ima.DOFade(0f, showTime).OnKill(() =>
                        {
                            // With no second stage the target is hidden here; otherwise
                            // FinalFade's callbacks hide it after the final targets finish fading.
                            if (finalShowTars.Count <= 0 && finalHideTars.Count <= 0)
                            {
                                if (destory)
                                {
                                    Destroy(hideTar);
                                }
                                else
                                {
                                    hideTar.SetActive(false);
                                }
                                if (save)
                                {
                                    GameSave.instance.SaveTools();
                                }
                            }

                            // Without show targets, this callback is what starts the second stage;
                            // with several hide targets each one calls FinalFade, and hasWork
                            // keeps only the first call.
                            if (showTars.Count <= 0)
                            {
                                FinalFade();
                                GameSave.instance.SaveTools();
                            }
                        });
                    }
                    else
                    {
                        // A hide target without an Image is hidden at once, unless a second stage
                        // will hide it later.
                        if (finalShowTars.Count <= 0 && finalHideTars.Count <= 0)
                        {
                            if (destory)
                            {
                                Destroy(hideTar);
                            }
                            else
                            {
                                hideTar.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Second stage, run at most once per instance. Example: two showTars each finish fading and
    /// call it; the first call sets hasWork and does the work, and the second returns at once.
    /// </summary>
    private void FinalFade()
    {
        if (!hasWork)
        {
            hasWork = true;
            if (finalShowTars.Count > 0)
            {
                foreach (var item in finalShowTars)
                {
                    if (item != null)
                    {
                        if (save)
                        {
                            GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(item.transform));
                        }
                        item.gameObject.SetActive(true);
                        Image imaShow = item.GetComponent<Image>();
                        if (imaShow != null)
                        {
                            // A clickable final target blocks clicks while fading in, and its
                            // callback re-enables them and then hides or destroys all hideTars; a
                            // non-clickable one only fades.
                            if (imaShow.raycastTarget)
                            {
                                imaShow.raycastTarget = false;
                                imaShow.DOFade(1f, showTime).OnKill(() =>
                                  {
                                      imaShow.raycastTarget = true;
                                      if (hideTars.Count > 0)
                                      {
                                          foreach (var hideTar in hideTars)
                                          {
                                              if (destory)
                                              {
                                                  Destroy(hideTar);
                                              }
                                              else
                                              {
                                                  hideTar.SetActive(false);
                                              }
                                          }
                                      }
                                  });
                            }
                            else
                            {
                                imaShow.DOFade(1f, showTime);
                            }
                        }
                    }
                }
            }
            if (finalHideTars.Count > 0)
            {
                foreach (var item in finalHideTars)
                {
                    if (item != null)
                    {
                        if (save)
                        {
                            if (destory)
                            {
                                GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(item.transform));
                            }
                            else
                            {
                                GameSave.instance.SaveSetFalse(GameSave.GetEntirePath(item.transform));
                            }
                        }
                        Image imaShow = item.GetComponent<Image>();
                        if (imaShow != null)
                        {
                            imaShow.DOFade(0f, showTime).OnKill(() =>
                            {
                                // hideTars are hidden here only when no finalShowTars exist, since
                                // otherwise the finalShowTars callback hides them.
                                if (hideTars.Count > 0 && finalShowTars.Count <= 0)
                                {
                                    foreach (var hideTar in hideTars)
                                    {
                                        if (destory)
                                        {
                                            Destroy(hideTar);

                                        }
                                        else
                                        {
                                            hideTar.SetActive(false);
                                        }

                                    }
                                }
                                if (destory)
                                {
                                    Destroy(imaShow.gameObject);
                                }
                                else
                                {
                                    imaShow.gameObject.SetActive(false);
                                }
                            });
                        }
                        else
                        {
                            // A final hide target without an Image is removed at once.
                            if (destory)
                            {
                                Destroy(item.gameObject);
                            }
                            else
                            {
                                item.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }
}
