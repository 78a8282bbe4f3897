using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the gold counter, next to its Text. The addresses are handed over by PJSwitch.
/// </summary>
public class UIDO : MonoBehaviour
{
    public static UIDO instance;
    public static string pjAddress, moreGameAddress;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        UpdateGoldText();
    }

    /// <summary>
    /// Does nothing while no gold counter exists, as in the menu scene.
    /// </summary>
    public static void UpdateGoldText()
    {
        if (instance == null)
        {
            return;
        }
        instance.GetComponent<Text>().text = PlayerPrefs.GetInt("Counts").ToString();
    }

    public static void ToPJ()
    {
        Application.OpenURL(pjAddress);
    }
}
