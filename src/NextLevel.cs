/*
 * On click, stores the current GameStart.level under the LevelPass key, then starts the level set
 * in nextLevel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NextLevel : MonoBehaviour, IPointerClickHandler {

    public int nextLevel;

	public void OnPointerClick(PointerEventData eventData)
    {
        PlayerPrefs.SetInt("LevelPass", GameStart.level);
        Menu.PlayGame(nextLevel);
    }
}
