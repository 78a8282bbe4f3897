/*
 * Calls PanelManager.UnLoadScenes once, waitTime seconds after this object starts.
 */
using UnityEngine;

public class S4UnloadScenes : MonoBehaviour {

    public float waitTime = 1f;

	void Start () {
        Invoke("UnLoadScenes", waitTime);
	}

    private void UnLoadScenes()
    {
        PanelManager.UnLoadScenes();
    }

}
