/*
 * Plays a card flip on click: this object squashes to zero width over 0.4 seconds, open is shown
 * and close is destroyed, and changeObj grows back from zero width over another 0.4 seconds.
 * Afterwards this object is destroyed, or reset to full scale and hidden when destoryRaw is off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RollBack : MonoBehaviour, IPointerClickHandler
{
    public GameObject changeObj;

    public GameObject open;
    public GameObject close;
    private bool finish;
    public bool destoryRaw = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (finish)
        {
            return;
        }
        // Set as the flip starts, so clicks during it start no other.
        finish = true;
        transform.DOScaleX(0, 0.4f).OnComplete(() =>
        {
            open.SetActive(true);
            Destroy(close);
            changeObj.SetActive(true);
            // Width is zeroed first so the second tween starts from flat; z is set to 1.
            changeObj.transform.localScale = new Vector3(0, changeObj.transform.localScale.y, 1);
            changeObj.transform.DOScaleX(1, 0.4f).OnComplete(() =>
            {
                if (destoryRaw)
                {
                    Destroy(gameObject);
                }
                else
                {
                    transform.localScale = Vector3.one;
                    this.gameObject.SetActive(false);
                }
            });
        });
    }
}
