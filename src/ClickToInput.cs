/*
 * Key button for an InputDoor: each press sends representKey to the door and plays a short
 * feedback tween. Pointer clicks are ignored while the door's useCollider is set. OnMouseDown
 * sends the key with its own color flash.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToInput : MonoBehaviour, IPointerClickHandler
{
    InputDoor parent;
    string representKey;
    Color nomalC;
    Color choosingC;
    float scaleX;
    float scaleY;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (parent.useCollider) return;
        // Without canRepeat the button stops taking raycasts, so each key can be clicked only
        // once.
        if (!parent.canRepeat)
        {
            GetComponent<Image>().raycastTarget = false;
        }
        // Buttons with no scale effect (both factors 1) flash to choosingC instead. The reset sits
        // in OnKill, which runs when the tween ends or is killed. With canRepeat the door clears
        // all button colors and this button returns to nomalC; otherwise it turns white.
        if (scaleX == 1 && scaleY == 1)
        {
            GetComponent<Image>().DOColor(choosingC, 0.1f).OnKill
            (
                () =>
                {
                    if (parent.canRepeat)
                    {
                        parent.ClearButtonColor();
                        GetComponent<Image>().color = nomalC;
                    }
                    else
                    {
                        GetComponent<Image>().color = Color.white;
                    }
                }
            );
        }
        // A factor other than 1 briefly stretches the button on that axis. When the tween ends,
        // the whole scale snaps back to one on every axis.
        if (scaleX != 1)
        {
            transform.DOScaleX(scaleX, 0.1f).OnKill
            (()=>
            {
                transform.localScale = Vector3.one;
            }
            );
        }
        if (scaleY != 1)
        {
            transform.DOScaleY(scaleY, 0.1f).OnKill
            (
                () =>
                {
                    transform.localScale = Vector3.one;
                }
            );
        }
        // The key is sent right away, before any tween finishes.
        parent.InputAKey(representKey);
    }

    public void Sets(InputDoor parent, string representKey, Color nomalC, Color choosingC, float x,float y)
    {
        this.parent = parent;
        this.representKey = representKey;
        this.nomalC = nomalC;
        this.choosingC = choosingC;
        scaleX = x;
        scaleY = y;
    }

    public static void AddClickToInput(InputDoor parent, string representKey, GameObject go, Color nomalC, Color choosingC, float scaleX, float scaleY)
    {
        go.AddComponent<ClickToInput>().Sets(parent, representKey, nomalC, choosingC,scaleX,scaleY);
    }

    /// <summary>
    /// Collider press path: flashes choosingC, returns to nomalC on completion and sends the key.
    /// It has no canRepeat or scale handling.
    /// </summary>
    private void OnMouseDown()
    {
        GetComponent<Image>().DOColor(choosingC, 0.1f).OnComplete
            (
                () =>
                {
                    GetComponent<Image>().color = nomalC;
                }
            );
        parent.InputAKey(representKey);
    }
}
