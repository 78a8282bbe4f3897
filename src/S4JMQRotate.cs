/*
 * Turns gap about Z by rotateAngle over 0.3 s per call; for example, 30° with rotateAngle 90 ends
 * at 120°.
 */
using DG.Tweening;
using UnityEngine;

public class S4JMQRotate : MonoBehaviour
{

    public Transform gap;

    /// <summary>
    /// Static, so a rotation in progress blocks RotateGap on every instance; each instance's Start
    /// resets it.
    /// </summary>
    public static bool rotating = false;

    public float rotateAngle;

	void Start ()
    {
        rotating = false;
    }

    public void RotateGap()
    {
        if (rotating == true)
        {
            return;
        }
        rotating = true;
        gap.DORotate(new Vector3(0f, 0f, gap.rotation.eulerAngles.z + rotateAngle), 0.3f).OnKill(()=>
        {
            rotating = false;
        });
    }
}
