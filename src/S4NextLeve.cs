/*
 * One second after start, stores GameStart.level under LevelPass and starts level nextLevel, which
 * is 5 by default.
 */
using UnityEngine;

public class S4NextLeve : MonoBehaviour
{

    public int nextLevel = 5;

	void Start () {
        Invoke("Next", 1f);
	}

    private void Next()
    {
        PlayerPrefs.SetInt("LevelPass", GameStart.level);
        Menu.PlayGame(nextLevel);
    }
}
