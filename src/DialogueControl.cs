using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Sits on the DialogueMask prefab, whose full-screen image catches the clicks. Each click shows
/// the next line; the click after the last one closes the mask and applies open and close.
/// </summary>
public class DialogueControl : MonoBehaviour, IPointerClickHandler
{
    public List<Text> speakers;
    List<string> contents;
    List<int> order;
    GameObject open;
    GameObject close;
    bool doNotSave;
    int index;

    public void Set_Order_Contents(List<string> contents, List<int> order)
    {
        Set_Order_Contents(contents, order, null, null, true);
    }

    /// <summary>
    /// order[i] is the index in speakers of the Text that shows contents[i].
    /// </summary>
    public void Set_Order_Contents(List<string> contents, List<int> order, GameObject open, GameObject close, bool doNotSave)
    {
        this.contents = contents;
        this.order = order;
        this.open = open;
        this.close = close;
        this.doNotSave = doNotSave;
        index = 0;
        ShowLine();
    }

    void ShowLine()
    {
        // Only the speaker of the current line stays visible.
        for (int i = 0; i < speakers.Count; i++)
        {
            speakers[i].gameObject.SetActive(i == order[index]);
        }
        speakers[order[index]].text = contents[index];
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        index++;
        if (index < contents.Count)
        {
            ShowLine();
            return;
        }
        Destroy(gameObject);
        // Saved the way ShowAndHide saves its targets: open as an open path, close as deleted.
        if (open != null)
        {
            open.SetActive(true);
            if (!doNotSave)
            {
                GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(open.transform));
            }
        }
        if (close != null)
        {
            if (!doNotSave)
            {
                GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(close.transform));
            }
            Destroy(close);
        }
    }
}
