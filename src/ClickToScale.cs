/*
 * Configurable click action. If the required tool and step are satisfied, it can scale or fade
 * target open or closed, can stop its own Image taking clicks after one use, records stepsAdd,
 * then hides closeTar and shows openTar. The scale path turns off the scene's EventSystem while
 * its tween runs, so no other input lands mid-animation. When opening, it registers target and
 * openTar with PanelManager as the secondary panel to close.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToScale : MonoBehaviour, IPointerClickHandler
{
    public Transform target;
    public float time = 0.4f;
    public Ease easeType = Ease.OutBack;
    public CloseOrOpen closeOpen = CloseOrOpen.Open;
    public Transform closeTar;
    public Transform openTar;
    public bool doScale;
    public bool doFade;
    public bool onlyOnce;
    public bool notSecondary;

    public string usingToolName;
    public string stepNeed;
    public List<string> stepsAdd;


    public enum CloseOrOpen
    {
        Close,
        Open
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        DoThese();
    }

    void DoThese()
    {
        // An empty usingToolName or stepNeed skips that check. A failed check leaves everything
        // unchanged.
        if (!string.IsNullOrEmpty(usingToolName) && Tools.GetUsingName() != usingToolName)
        {
            return;
        }
        if (!string.IsNullOrEmpty(stepNeed) && !Steps.CheckStep(stepNeed))
        {
            return;
        }

        if (doScale)
        {
            ScaleTr();
        }

        if (doFade)
        {
            FadeTr();
        }

        // onlyOnce needs an Image on this object, and turning off raycastTarget stops further
        // clicks.
        if (onlyOnce)
        {
            GetComponent<Image>().raycastTarget = false;
        }

        // Every step in stepsAdd is added in list order.
        if (stepsAdd.Count > 0)
        {
            foreach (var step in stepsAdd)
            {
                Steps.AddStep(step);
            }
        }

        if (closeTar != null)
        {
            closeTar.gameObject.SetActive(false);
        }
        if (openTar != null)
        {
            openTar.gameObject.SetActive(true);
        }
    }

    void ScaleTr()
    {
        // Killing a running tween on target fires its OnKill, which re-enables input before this
        // call turns it off again.
        target.DOKill();
        // Finds the root-level object named EventSystem by its absolute path.
        GameObject go = GameObject.Find("/EventSystem");
        if (closeOpen == CloseOrOpen.Open)
        {
            go.SetActive(false);
            target.localScale = Vector3.zero;
            target.gameObject.SetActive(true);
            // Input is restored in OnKill, which also runs after normal completion, so it comes
            // back even if a later DOKill cuts the tween short.
            target.DOScale(Vector3.one, time).SetEase(easeType).OnKill
                (
                () =>
                {
                    go.SetActive(true);
                }
                );
            if (!notSecondary)
            {
                PanelManager.GetInstance().closeSecondary = target;
                PanelManager.GetInstance().closeSecondaryBG = openTar;
            }

        }
        else
        {
            go.SetActive(false);
            // Closing shrinks target to zero and deactivates it once the tween ends or is killed.
            target.DOScale(Vector3.zero, time).SetEase(easeType).OnKill
                (
                () =>
                {
                    target.gameObject.SetActive(false);
                    go.SetActive(true);
                }
                );
        }
    }

    void FadeTr()
    {
        if (closeOpen == CloseOrOpen.Open)
        {
            target.gameObject.SetActive(true);
            Image im = target.GetComponent<Image>();
            im.color = new Color(im.color.r, im.color.g, im.color.b, 0);
            im.DOFade(1, time);
        }
        else
        {
            target.GetComponent<Image>().DOFade(0, time).OnComplete
                (
                    () =>
                    {
                        target.gameObject.SetActive(false);
                    }
                );
        }
    }
}
