/*
 * Picture tile for a PictureKeyDoor. A click on the object named SwitchButton asks the door to try
 * opening; a click on any other tile passes that tile to ClickThePicture.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToChangePic : MonoBehaviour, IPointerClickHandler
{
    PictureKeyDoor _parent;
    [HideInInspector]
    public int pictureID;


    public void ChangeSprite(Sprite s)
    {
        GetComponent<Image>().sprite = s;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (name == "SwitchButton")
        {
            _parent.TryToOpen();
        }
        else
        {
            _parent.ClickThePicture(this);
        }
    }

    public void Sets(PictureKeyDoor parent, Sprite sp, int id)
    {
        _parent = parent;
        // With a null sprite only the parent is stored, and the Image and pictureID stay
        // unchanged.
        if (sp == null) return;
        GetComponent<Image>().sprite = sp;
        pictureID = id;
    }
}
