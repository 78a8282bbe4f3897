/*
 * Applies one batch of scene changes and records each in GameSave. Hierarchy paths under
 * PanelManager.mainRoot are destroyed or activated. Whole objects are then activated and
 * optionally faded in, and others are removed at once, after a fade, or after shrinking to zero.
 * Every list must be non-null, since each one's Count is read. Removals are saved as delete paths
 * before any animation ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ShowAndHide : MonoBehaviour
{
    public static void ShowHide(string sceneName, List<string> paths_Close, List<string> paths_Open, List<GameObject> openTargets, List<GameObject> closeTargets, bool doFade, bool doScale)
    {
        // Path lists are used only with a scene name. Each path resolves as sceneName/path under
        // mainRoot and is saved with a Mains/ prefix; for example, S3 and Door give S3/Door and
        // Mains/S3/Door. Paths that don't resolve are skipped with no save record.
        if (!string.IsNullOrEmpty(sceneName))
        {
            if (paths_Close.Count > 0)
            {
                foreach (var path in paths_Close)
                {
                    var go = PanelManager.mainRoot.Find(sceneName + "/" + path);
                    if (go != null)
                    {
                        Destroy(go.gameObject);
                        GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + path);
                    }
                }
            }
            if (paths_Open.Count > 0)
            {
                foreach (var path in paths_Open)
                {
                    var trs = PanelManager.mainRoot.Find(sceneName + "/" + path);
                    if (trs != null)
                    {
                        trs.gameObject.SetActive(true);
                        GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + path);
                    }
                }
            }
        }

        if (openTargets.Count > 0)
        {
            foreach (var go in openTargets)
            {
                go.SetActive(true);
                GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(go.transform));
                if (doFade)
                {
                    var maskable = go.GetComponent<MaskableGraphic>();
                    if (maskable != null)
                    {
                        // The current color is kept as the fade target, so the object returns from
                        // fully transparent to its own tint and alpha over 0.2 s.
                        var tempColor = maskable.color;
                        maskable.color = Color.clear;
                        maskable.DOColor(tempColor, 0.2f);
                    }                                                            
                }                
            }            
        }

        if (closeTargets.Count > 0)
        {
            foreach (var go in closeTargets)
            {
                if (go != null)
                {
                    GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(go.transform));
                    // Fading takes priority over scaling when both flags are set.
                    if (doFade)
                    {
                        var maskable = go.GetComponent<MaskableGraphic>();
                        if (maskable != null)
                        {
                            // Raycasts are turned off so the fading object and its children can't
                            // be clicked during the 0.2 s fade.
                            maskable.raycastTarget = false;
                            maskable.DOFade(0f, 0.2f).OnKill(() =>
                            {
                                // Destruction happens in this callback, so in the fade branch only
                                // an object with its own MaskableGraphic is removed.
                                Destroy(go);
                            });
                        }
                        if (go.transform.childCount > 0)
                        {
                            var childMaskable = go.GetComponentsInChildren<MaskableGraphic>();
                            foreach (var child in childMaskable)
                            {
                                child.raycastTarget = false;
                                child.DOFade(0f, 0.2f);
                            }
                        }
                    }
                    else if (doScale)
                    {
                        go.transform.DOScale(0f, 0.2f).OnKill(() =>
                        {
                            // The open targets were already activated above; this activates them
                            // again once the shrink ends.
                            if (openTargets.Count > 0)
                            {
                                foreach (var newBorn in openTargets)
                                {
                                    newBorn.SetActive(true);
                                }
                            }
                            Destroy(go);
                        });
                    }
                    else
                    {
                        Destroy(go);
                    }
                }                
            }            
        }
    }
}
