/*
 * Calls PanelManager.UnLoadScenes once, when this component first starts.
 */
using UnityEngine;

public class BackToMainOnceShow : MonoBehaviour
{
    void Start()
    {
        PanelManager.UnLoadScenes();
    }
}
