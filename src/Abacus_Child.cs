/*
 * Forwards pointer clicks on a bead to the AbacusDoor given by SetParent, and holds the bead's
 * current stop index, which starts at 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Abacus_Child : MonoBehaviour, IPointerClickHandler
{
    AbacusDoor _parent;

    int _order;
    public int order
    {
        get
        {
            return _order;
        }
        set
        {
            _order = value;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _parent.ChildrenClick(this);
    }

    public void SetParent(AbacusDoor parent)
    {
        _parent = parent;
    }
}
