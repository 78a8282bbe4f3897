/*
 * Forwards pointer clicks to the StackRotateDoor set by SetDoor, passing this transform to
 * FathersRotateChildren.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickToRotate_Stack: MonoBehaviour, IPointerClickHandler
{
    StackRotateDoor door;

    public void OnPointerClick(PointerEventData eventData)
    {
        door.FathersRotateChildren(transform);
    }

    public void SetDoor(StackRotateDoor door)
    {
        this.door = door;
    }


}
