/*
 * Turns a RotateKeyDoor dial by a fixed angle on each mouse press. It uses OnMouseDown, so the
 * object needs a collider.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickToRotate : MonoBehaviour
{
    float angle;
    RotateKeyDoor parent;
    [HideInInspector]
    public bool finish = false;
    [HideInInspector]
    public float nowRotate = 160;

    private void Start()
    {
        // nowRotate tracks the dial's Z angle. It is read back from the transform, so it stays in
        // Unity's 0 to 360 range.
        nowRotate = transform.eulerAngles.z;
    }

    public void OnMouseDown()
    {
        if (finish) return;
        // The target is nowRotate plus angle, and nowRotate changes only on completion, so a
        // second press during the 0.1 second tween aims at the same angle. After each turn the
        // door re-checks its keys. finish stops any further turns.
        transform.DORotate(new Vector3(0, 0, nowRotate + angle), 0.1f).OnComplete
            (
            () =>
            {
                nowRotate = transform.eulerAngles.z;
                parent.UpdateNowKeys();
                nowRotate = transform.eulerAngles.z;
                Debug.Log(name + " "+nowRotate);
            }
            );
    }

    public static void AddClickToRotate(GameObject go, float angle, RotateKeyDoor parent)
    {
        go.AddComponent<ClickToRotate>().SetAngleAndParent(angle, parent);
    }

    public void SetAngleAndParent(float angle, RotateKeyDoor parent)
    {
        this.angle = angle;
        this.parent = parent;
    }
}
