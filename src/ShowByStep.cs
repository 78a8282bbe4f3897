/*
 * At start, shows showTars[i] and hides hideTars[i] for each index i whose step in showSteps
 * passes Steps.CheckStep. It does the same for each i whose PlayerPrefs key in prefs stores 6.
 * Both checks share the target lists by index, and indexes past the end of a shorter target list
 * are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowByStep : MonoBehaviour {

    public List<string> showSteps;
    public List<string> prefs;
    public List<GameObject> showTars;
    public List<GameObject> hideTars;

    void Start () {
        if (showSteps.Count > 0)
        {
            for (var i = 0; i < showSteps.Count; i++)
            {
                if (Steps.CheckStep(showSteps[i]))
                {
                    if (showTars.Count > i)
                        showTars[i].SetActive(true);

                    if (hideTars.Count > i)
                        hideTars[i].SetActive(false);
                }
            }
        }

        if (prefs.Count > 0)
        {
            for (var i = 0; i < prefs.Count; i++)
            {
                // An unset key reads as 0, so it never matches.
                if (PlayerPrefs.GetInt(prefs[i]) == 6)
                {
                    if (showTars.Count > i)
                        showTars[i].SetActive(true);

                    if (hideTars.Count > i)
                        hideTars[i].SetActive(false);

                }
            }
        }

	}
	

}
