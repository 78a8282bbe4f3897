/*
 * On each click, plays a key sound, moves a Text to the next string in strs, then tells the
 * NumKeyDoor to re-read its key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToChangeText : MonoBehaviour, IPointerClickHandler
{
    private NumKeyDoor parent;
    private List<string> strs;
    private int index;

    public static void AddClickToChangeText(GameObject go, NumKeyDoor parent, List<string> strs)
    {
        go.AddComponent<ClickToChangeText>().Sets(parent,strs);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        SoundsManager.PlaySound_Key();
        ChangeText();
        parent.UpdateNowKey();
    }

    void Sets(NumKeyDoor parent, List<string> strs)
    {
        this.parent = parent;
        this.strs = strs;
    }

    private void ChangeText()
    {
        // The position is found from the current text on every click. Text that isn't in strs
        // gives -1, so that click shows strs[0]. After the last entry the text wraps to the first.
        index = strs.IndexOf(transform.GetComponent<Text>().text);
        index += 1;
        if (index >= strs.Count) index = 0;
        transform.GetComponent<Text>().text = strs[index];
    }
}
