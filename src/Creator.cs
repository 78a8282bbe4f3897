using UnityEngine;
using UnityEngine.SceneManagement;

public class Creator : MonoBehaviour {
    public static GameObject New(string path) {
        Transform root = SceneManager.GetActiveScene().buildIndex == 0 ? GameObject.Find("/Canvas/Panel").transform : PanelManager.panel;
        GameObject go = Instantiate(Resources.Load<GameObject>(path) , root , false) as GameObject;
        return go;
    }
    public static GameObject New (string path , Transform parent) {
        GameObject go = Instantiate(Resources.Load<GameObject>(path) , parent , false) as GameObject;
        return go;
    }
    public static GameObject New () {
        Transform root = SceneManager.GetActiveScene().buildIndex == 0 ? GameObject.Find("/Canvas/Panel").transform : PanelManager.panel;
        GameObject go = Instantiate(Resources.Load<GameObject>("Em") , root , false) as GameObject;
        return go;
    }
}
