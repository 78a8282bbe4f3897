/*
 * Wobbles the object about z by rotateAngle, either once at Start or on every enable depending on
 * onEnable, and can destroy it afterwards.
 */
using DG.Tweening;
using UnityEngine;

public class Rotate_OnceEnable : MonoBehaviour
{
    public float rotateAngle = 30;//旋转角度


    public bool onEnable;

    public bool destory;

    private void Start()
    {
        if (!onEnable)
        {
            // Four yoyo loops of 0.2 seconds go there and back twice, ending at the start angle
            // after 0.8 seconds.
            transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z + rotateAngle), 0.2f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
             {
                 if (destory)
                 {
                     Destroy(gameObject);
                 }
             });
        }
    }

    private void OnEnable()
    {
        if (onEnable)
        {
            transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z + rotateAngle), 0.2f).SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                if (destory)
                {
                    Destroy(gameObject);
                }
            });
        }
    }
}
