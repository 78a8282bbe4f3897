/*
 * Clicking fades the bubble image in over 0.4 seconds; the speaking flag ignores further clicks
 * until the bubble hides again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class C5ShowBubble : MonoBehaviour, IPointerClickHandler
{

    public Image bubble;

    private bool speaking;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (speaking == true)
        {
            return;
        }
        speaking = true;
        bubble.gameObject.SetActive(true);
        bubble.color = new Color(1f, 1f, 1f, 0f);
        // OnKill fires when DOTween auto-kills the finished fade, so the bubble hides right after
        // it reaches full opacity.
        bubble.DOFade(1f, 0.4f).OnKill(() =>
        {
            bubble.gameObject.SetActive(false);
            speaking = false;
        });
    }
}
