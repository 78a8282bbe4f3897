/*
 * Click handler that passes its transform to a MoveToOpen's ClickATarget. order is a string tag
 * stored alongside it by AddClickToMove.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickToMove : MonoBehaviour, IPointerClickHandler
{
    MoveToOpen parent;
    public string order;


    public static void AddClickToMove(GameObject go, MoveToOpen parent, string order)
    {
        go.AddComponent<ClickToMove>().Sets(parent, order);
    }

    public void Sets(MoveToOpen parent, string order)
    {
        this.parent = parent;
        this.order = order;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        parent.ClickATarget(transform);
    }
}
