/*
 * Sets the Image to startColor, then fades its alpha to 1 and back forever, taking time seconds
 * for each leg.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoFade : MonoBehaviour
{
    public Color startColor;
    public float time;
    void Start()
    {
        Image im = GetComponent<Image>();
        im.DOKill();
        im.color = startColor;
        im.DOFade(1, time).SetLoops(-1, LoopType.Yoyo);
    }
}
