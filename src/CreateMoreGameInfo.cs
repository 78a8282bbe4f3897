/*
 * Fills a content area with one button per entry in GetMoreGameInfo's url and image arrays, and
 * each button opens its link. If the request has not finished, an animated Loading text shows
 * while a coroutine waits on GetInfo.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateMoreGameInfo : MonoBehaviour {
    public GameObject moreGamePre;
    public Transform content;
    public Text loading;
    private void Start () {
        if (GetMoreGameInfo.requestFinish) {
            ShowPics();
        } else {
            loading.gameObject.SetActive(true);
            // Types the text out over three seconds and loops until the loading object is
            // destroyed.
            loading.DOText("Loading..", 3f, true, ScrambleMode.None, null).SetLoops(-1).SetEase(Ease.Linear);
            StartCoroutine(WaitForRequest());
        }
    }
    IEnumerator WaitForRequest () {
        yield return GetMoreGameInfo.instance.GetInfo();
        Destroy(loading.gameObject);
        ShowPics();
    }
    void ShowPics () {
        for (int i = 0; i < GetMoreGameInfo.urls.Length; i++) {
            GameObject go = Instantiate(moreGamePre, content, false);
            go.GetComponent<Image>().sprite = GetMoreGameInfo.imas[i];
            string theURLS = GetMoreGameInfo.urls[i];
            // Strips the last six characters of each URL. The trimmed copy is a fresh local on
            // each iteration, so each button opens its own link.
            theURLS = theURLS.Remove(theURLS.Length - 6, 6);
            go.GetComponent<Button>().onClick.AddListener(() => {
                Application.OpenURL(theURLS);
                Debug.Log(theURLS);
            } );
        }
    }
}
