/*
 * Calls PanelManager.UnLoadScenes on start; a click deletes the saved data for 5, then replays
 * with Menu.PlayGame(5).
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class S5Failed : MonoBehaviour, IPointerClickHandler
{
    private void Start()
    {
        PanelManager.UnLoadScenes();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // DELETE ALLTHEDATA
        GameSave.instance.DeletData(5);
        // RELOAD
        Menu.PlayGame(5);
    }
}
