/*
 * Hides all three language variants, then shows one picked by the system language. Any Chinese
 * variant shows chinese, Japanese shows japanese, and every other language falls back to english.
 */
using UnityEngine;

public class ShowByLanguage : MonoBehaviour {

    public GameObject chinese, english, japanese;

    void Start () {

        if (chinese != null)
            chinese.SetActive(false);

        if (english != null)
            english.SetActive(false);

        if (japanese != null)
            japanese.SetActive(false);

        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                chinese.SetActive(true);
                break;
            case SystemLanguage.Japanese:
                japanese.SetActive(true);
                break;
            default:
                english.SetActive(true);
                break;
        }
    }
}
