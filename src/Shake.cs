/*
 * Starts a looping scale tween when the object is enabled, choosing uniform or single-axis scaling
 * from the shakeX and shakeY flags; with neither flag set, no tween starts.
 */
using DG.Tweening;
using UnityEngine;

public class Shake : MonoBehaviour
{
    public float duration;
    public bool shakeY;
    public bool shakeX;
    public bool randomDuration=true;

    [Range(1, 10)] public float YS = 1f;
    [Range(1, 10)] public float XS = 1f;
    [Range(1, 10)] public float total = 1f;
    /// <summary>
    /// Loop count passed to SetLoops; -1 makes DOTween loop forever, and each loop restarts from
    /// the original scale.
    /// </summary>
    public int times=-1;

    private void OnEnable()
    {
        // In the random-duration branch every axis scales uniformly; the fixed-duration branch
        // scales the axes asked for. The durations vary by ±20% so that objects drift out of step.
        if (shakeX && shakeY)
        {
            if (randomDuration)
            {
                // Example: a duration of 1 gives a random length between 0.8 and 1.2 seconds.
                transform.DOScale(total, Random.Range(duration * 0.8f, duration * 1.2f)).SetLoops(times);

            }

            else
            {
                transform.DOScale(total, duration).SetLoops(times);
            }
        }
        else if (shakeX && !shakeY)
        {
            if (randomDuration)
            {
                transform.DOScale(XS, Random.Range(duration * 0.8f, duration * 1.2f)).SetLoops(times);

            }
            else
            {
                transform.DOScaleX(XS, duration).SetLoops(times);
            }
        }
        else if (shakeY && !shakeX)
        {

            if (randomDuration)
            {
                transform.DOScale(YS, Random.Range(duration * 0.8f, duration * 1.2f)).SetLoops(times);
            }
            else
            {
                transform.DOScaleY(YS, duration).SetLoops(times);
            }
        }
    }
}
