/*
 * Shows a dialogue sequence after delayTime seconds, either on click or, with autoStart, whenever
 * the object is enabled. Start builds contents by looking up keys in ReadXml.tipsAll; each key
 * joins GameStart.level, one entry of dialogueIndexes and a language suffix. StartDialogue loads
 * the DialogueMask prefab under PanelManager.panel and passes it contents and order. It also
 * passes open, close and doNotSave when either object is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickToShowDialogue : MonoBehaviour, IPointerClickHandler
{
    public List<string> dialogueIndexes;
    public List<int> order;
    List<string> contents;
    public bool autoStart = false;
    bool _hasStarted;
    public bool repeat;
    public float delayTime = 0.5f;

    public GameObject open;
    public GameObject close;
    public bool doNotSave;

    private void OnEnable()
    {
        if (autoStart)
        {
            Invoke("StartDialogue", delayTime);
        }
    }

    private void Start()
    {
        contents = new List<string>();
        string dialogueExtend = string.Empty;
        // The Chinese variants, English and Japanese each get their own suffix. Any other language
        // gets no suffix, so its keys end with the index.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            dialogueExtend = "中国";
        }
        else if(Application.systemLanguage == SystemLanguage.English)
        {
            dialogueExtend = "美国";
        }
        else if(Application.systemLanguage == SystemLanguage.Japanese)
        {
            dialogueExtend = "日本";
        }


        foreach (var item in dialogueIndexes)
        {
            string s = GameStart.level + item+ dialogueExtend;
            contents.Add(ReadXml.tipsAll[s]);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored for autoStart dialogues, which start from OnEnable.
        if (!autoStart)
        {
            Invoke("StartDialogue", delayTime);
        }
    }

    void StartDialogue()
    {
        if (!_hasStarted)
        {
            // Without repeat the first showing sets _hasStarted, and later triggers do nothing.
            if (!repeat)
            {
                _hasStarted = true;
            }
            if (open != null || close != null)
            {
                PanelManager.GetInstance().Load(string.Empty, "DialogueMask", PanelManager.panel).GetComponent<DialogueControl>().Set_Order_Contents(contents, order, open, close, doNotSave);
            }
            else
            {
                PanelManager.GetInstance().Load(string.Empty, "DialogueMask", PanelManager.panel).GetComponent<DialogueControl>().Set_Order_Contents(contents, order);
            }
        }
    }
}
