/*
 * Pulses the object along one axis: Start tweens the X scale, or the Y scale when scaleY is set,
 * to scaleValue and back in an endless yoyo loop.
 */
using UnityEngine;
using DG.Tweening;
public class AutoScale : MonoBehaviour
{
    public float scaleValue = 1.2f;
    public float scaleTime = 0.2f;
    public bool scaleY;

    public Ease scaleEase; 

    void Start()
    {
        if (scaleY)
        {
            transform.DOScaleY(scaleValue, scaleTime).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            transform.DOScaleX(scaleValue, scaleTime).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
