/*
 * Instantiates Resources prefabs under a parent while keeping their local layout. Without an
 * explicit parent, the prefab goes under /Canvas/Panel in the scene at build index 0 and under
 * PanelManager.panel in any other scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Creator : MonoBehaviour {
    public static GameObject New(string path) {
        Transform root = SceneManager.GetActiveScene().buildIndex == 0 ? GameObject.Find("/Canvas/Panel").transform : PanelManager.panel;
        return Instantiate(Resources.Load<GameObject>(path) , root , false);
    }
    public static GameObject New (string path , Transform parent) {
        return Instantiate(Resources.Load<GameObject>(path) , parent , false);
    }
    public static GameObject New () {
        Transform root = SceneManager.GetActiveScene().buildIndex == 0 ? GameObject.Find("/Canvas/Panel").transform : PanelManager.panel;
        return Instantiate(Resources.Load<GameObject>("Em") , root , false);
    }
}
