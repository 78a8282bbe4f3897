/*
 * Forwards to PanelManager's ShowCreateGoldPanel so that a UI event can call it.
 */
using UnityEngine;

public class GetCreateGold : MonoBehaviour
{
    public void ShowCreateGoldPanel()
    {
        PanelManager.GetInstance().ShowCreateGoldPanel();
    }
}
