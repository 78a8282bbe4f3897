/*
 * Loads the prefab for GameStart.level under PanelManager.mainRoot and sets the level's VagueMain
 * sprite. It then subscribes CheckInterNet to EachSecondsDo.DoSeconds5 and shows an interstitial
 * ad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    public string loadName = "S1";
    /// <summary>
    /// level is static, so it keeps its value across scene loads. It also picks the PlayerPrefs key
    /// that GameSave uses.
    /// </summary>
    public static int level = 1;
    public List<Sprite> vagueMains;
    public static GameStart instance;
    private void Start()
    {
        instance = this;
        PanelManager.GetInstance();
        // Level 1 uses the loadName field, "S1" by default. Levels 2 to 6 load "S2" to "S6", level
        // 7 loads "Y7", and any other level loads nothing.
        if (level == 1)
        {
            PanelManager.GetInstance().Load(loadName, loadName, PanelManager.mainRoot);
        }
        else if (level == 2)
        {
            PanelManager.GetInstance().Load("S2", "S2", PanelManager.mainRoot);
        }
        else if (level == 3)
        {
            PanelManager.GetInstance().Load("S3", "S3", PanelManager.mainRoot);
        }
        else if (level == 4)
        {
            PanelManager.GetInstance().Load("S4", "S4", PanelManager.mainRoot);
        }
        else if (level == 5)
        {
            PanelManager.GetInstance().Load("S5", "S5", PanelManager.mainRoot);
        }
        else if (level == 6)
        {
            PanelManager.GetInstance().Load("S6", "S6", PanelManager.mainRoot);
        }
        else if (level == 7)
        {
            PanelManager.GetInstance().Load("Y7", "Y7", PanelManager.mainRoot);
        }
        
        if (level < 7 && level > 0)
        {
            if (vagueMains.Count > 0)
            {
                // vagueMains[level - 1] maps level 1 to index 0. Only Count > 0 is checked, so the
                // list needs an entry for every level from 1 to 6 that is played.
                PanelManager.pageRoot.Find("VagueMain").GetComponent<Image>().sprite = vagueMains[level - 1];
            }
        }
        EachSecondsDo.DoSeconds5 += CheckInterNet;
        ADManager.Instance.ShowIntersect();
    }
    /// <summary>
    /// Runs on the EachSecondsDo.DoSeconds5 event. The network prompt is shown only when the
    /// system language is Chinese and the device has no internet reachability.
    /// </summary>
    void CheckInterNet()
    {
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PanelManager.GetInstance().Load(string.Empty, "NetWorkRequest", PanelManager.panel);
            }

        }
        Debug.Log("Check");
    }

}
