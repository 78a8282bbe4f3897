/*
 * Opens a panel prefab through PanelManager when clicked. The click is refused if a required tool
 * (usingName) is not the one in use, or if the Step_Need steps are not met. Otherwise every page
 * under pageRoot except its first child is hidden, Step_Add is recorded and a sound plays. A main
 * panel loads under mainRoot and fades its images in. Other panels load under pageRoot, and with
 * doScale they grow out of this object's position while the blurred backdrop fades in.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToLoad : MonoBehaviour, IPointerClickHandler
{
    #region 使用哪个工具才能用


    /// <summary>
    /// Cached reference to the VagueMain child of pageRoot, looked up on first use.
    /// </summary>
    static GameObject _vaguePicture;
    public static GameObject vaguePicture
    {
        get
        {
            if (_vaguePicture == null)
            {
                _vaguePicture = PanelManager.pageRoot.Find("VagueMain").gameObject;
            }
            return _vaguePicture;
        }

        set
        {
            _vaguePicture = value;
        }
    }

    public string usingName;

    #endregion

    public string FolderName = string.Empty;
    public string LoadAssetName = string.Empty;
    public bool IsMain = false;
    public bool doScale = true;

    public List<string> Step_Need;
    public string Step_Add;
    public Sprite vagueMain;

    public void OnPointerClick(PointerEventData eventData)
    {
        LoadScene();
    }

    public void LoadScene()
    {
        GameObject go;
        // An empty usingName means no tool is required.
        if (usingName != string.Empty && Tools.GetUsingName() != usingName)
        {
            return;
        }
        // An empty Step_Need list skips the step check.
        if (Step_Need.Count > 0 && !Steps.CheckStep(Step_Need))
        {
            return;
        }
        // The index starts at 1, so the first child of pageRoot stays active.
        for (int i = 1; i < PanelManager.pageRoot.childCount; i++)
        {
            PanelManager.pageRoot.GetChild(i).gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(Step_Add))
        {
            Steps.AddStep(Step_Add);
        }


        SoundsManager.PlaySound_LoadPanel();

        if (IsMain)
        {
            go = PanelManager.GetInstance().Load(FolderName, LoadAssetName, PanelManager.mainRoot);
            if (vagueMain != null)
            {
                vaguePicture.GetComponent<Image>().sprite = vagueMain;
            }
            // Every image in the new main panel starts fully transparent, keeping its RGB, and
            // fades in over 0.2 seconds.
            Image[] ims = go.GetComponentsInChildren<Image>();
            foreach (Image im in ims)
            {
                Color orgC = im.color;
                im.color = new Color(orgC.r, orgC.g, orgC.b, 0);
                im.DOFade(1, 0.2f).SetEase(Ease.InOutQuart);
            }

            // If the BackToMain object is showing, PanelManager.UnLoadScenes runs after the main
            // panel loads.
            if (PanelManager.GetInstance().BackToMain.activeInHierarchy)
            {
                PanelManager.UnLoadScenes();
            }
        }
        else
        {
            go = PanelManager.GetInstance().Load(FolderName, LoadAssetName, PanelManager.pageRoot);
            if (doScale)
            {
                #region 放大缩小转换

                GameObject bgGridGO = PanelManager.GetInstance().BackToMain;
                Vector3 orgP = bgGridGO.transform.position;

                vaguePicture.SetActive(true);
                Image vpim = vaguePicture.GetComponent<Image>();
                if (vagueMain != null && vpim.sprite != vagueMain)
                {
                    vpim.sprite = vagueMain;
                }

                Image bgim = bgGridGO.GetComponent<Image>();
                vpim.DOFade(1, 0.6f);

                Image im = go.GetComponent<Image>();
                if (im != null)
                {
                    im.color = Color.clear;
                    im.DOColor(Color.white, 0.8f);
                }
                if (bgim != null)
                {
                    bgim.color = Color.clear;
                    bgim.DOColor(Color.white, 0.6f);
                }


                // The panel and the BackToMain background both jump to the clicked object's
                // position. They then tween back to where the background was while scaling from
                // zero to one, so they seem to grow out of the button.
                go.transform.position = transform.position;
                bgGridGO.transform.position = transform.position;

                go.transform.DOMove(orgP, 0.4f);
                bgGridGO.transform.DOMove(orgP, 0.4f);
                // The Z component takes the panel's world z position. The DOScale(1) that follows
                // drives all three axes to 1 over 0.8 seconds.
                go.transform.localScale = new Vector3(0, 0, go.transform.position.z);
                bgGridGO.transform.localScale = new Vector3(0, 0, go.transform.position.z);
                go.transform.DOScale(1, 0.8f);
                bgGridGO.transform.DOScale(1, 0.8f);
                #endregion
            }
            else
            {
                // Without doScale the panel is simply activated.
                go.SetActive(true);
            }
        }
    }
}
