/*
 * Click handler for one digit of a NumKeyDoor. When the door has key panels, the click goes to
 * RotatePanel instead. Otherwise the Text digit advances and the door re-reads its key through
 * UpdateNowKey.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToChangeNum : MonoBehaviour, IPointerClickHandler
{
    private NumKeyDoor parent;

    public static void AddClickToChangeNum(GameObject go, NumKeyDoor parent)
    {
        go.AddComponent<ClickToChangeNum>().parent = parent;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A non-empty keysPanels list puts the door into panel mode, and the digit text is then
        // left untouched.
        if(parent.keysPanels != null && parent.keysPanels.Count > 0)
        {
            parent.RotatePanel(gameObject);
            return;
        }
        ChangText(transform);
        parent.UpdateNowKey();

    }

    /// <summary>
    /// Advances a single digit from 0 to 9, with 9 wrapping to 0. Any other text, such as
    /// multi-digit or empty text, is left as it is.
    /// </summary>
    public static void ChangText(Transform t)
    {
        Text txt = t.GetComponent<Text>();
        switch (txt.text)
        {
            case "0":
                txt.text = "1";
                break;
            case "1":
                txt.text = "2";
                break;
            case "2":
                txt.text = "3";
                break;
            case "3":
                txt.text = "4";
                break;
            case "4":
                txt.text = "5";
                break;
            case "5":
                txt.text = "6";
                break;
            case "6":
                txt.text = "7";
                break;
            case "7":
                txt.text = "8";
                break;
            case "8":
                txt.text = "9";
                break;
            case "9":
                txt.text = "0";
                break;
            default:
                break;
        }
    }
}
