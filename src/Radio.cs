/*
 * Makes a UI object a counter: each click turns on one more of its children in order, wrapping to
 * none after all are on. It then asks its RadioCheck to test the whole puzzle.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Radio : MonoBehaviour, IPointerClickHandler
{
    public RadioCheck check { get; set; }
    public int activeCount { get; set; }

    private void ClickButton()
    {
        if (check.finish)
        {
            return;
        }
        Image ima = GetComponent<Image>();
        ima.DOFade(1f, 0.1f).OnComplete(() =>
        {
            ima.color = Color.clear;
        });
        // activeCount becomes the position of the last active child before this click and is not
        // updated after the children change. Example: with three children and two on, activeCount
        // is 2, then children 0 to 2 are turned on.
        activeCount = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                activeCount = i + 1;
            }
            transform.GetChild(i).gameObject.SetActive(false);
        }
        if (activeCount == 0)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
        else if (activeCount > 0 && activeCount < transform.childCount)
        {
            for (int i = 0; i <= activeCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        check.CheckIfCorrect();
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        ClickButton();
    }
}
