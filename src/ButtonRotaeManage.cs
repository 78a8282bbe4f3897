/*
 * Wires two buttons to spin rotationTar about Z, by plus or minus rotateAngle degrees, over 0.2
 * seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ButtonRotaeManage : MonoBehaviour
{
    public Button btn1;
    public Button btn2;
    public Transform rotationTar;
    public float rotateAngle = 90;

    void Start()
    {
        // Each button stays disabled until its own tween completes, so repeated clicks on one
        // button can't stack, but the other button stays live. The target angle is read from the
        // current rotation at click time, so a click during the other button's tween starts from a
        // mid-turn angle.
        btn1.onClick.AddListener(() =>
        {
            btn1.interactable = false;
            rotationTar.DORotate(new Vector3(0, 0, rotationTar.rotation.eulerAngles.z + rotateAngle), 0.2f).OnComplete
            (
                () =>
                {
                    btn1.interactable = true;
                }
            );
        });

        btn2.onClick.AddListener(() =>
        {
            btn2.interactable = false;
            rotationTar.DORotate(new Vector3(0, 0, rotationTar.rotation.eulerAngles.z - rotateAngle), 0.2f).OnComplete
            (
                () =>
                {
                    btn2.interactable = true;
                }
            );
        });
    }
}
