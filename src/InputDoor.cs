using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keypad: each key adds its value to the entry, and a full-length entry is tested against
/// password; a wrong one is cleared.
/// </summary>
public class InputDoor : MonoBehaviour
{
    public List<GameObject> keys = new List<GameObject>();
    /// <summary>
    /// The value of each key, same index as keys.
    /// </summary>
    public List<string> keyValues = new List<string>();
    public Color nomalColor = Color.white;
    public Color choosingColor = Color.gray;
    public float scaleX = 1;
    public float scaleY = 1;
    public bool useCollider;//keys take OnMouseDown instead of clicks
    public bool canRepeat;//a key may be pressed again
    public string password;
    public Text showText;

    public List<string> step_Need = new List<string>();
    public string step_Add;
    public string sceneName;
    public List<string> closePaths = new List<string>();
    public List<string> openPaths = new List<string>();
    public List<GameObject> openTars = new List<GameObject>();
    public List<GameObject> closeTars = new List<GameObject>();
    public bool doFade;
    public bool doScale;
    string _nowKey = string.Empty;
    bool _finish;

    private void Start()
    {
        // keyValues needs at least keys.Count entries.
        for (int i = 0; i < keys.Count; i++)
        {
            ClickToInput.AddClickToInput(this, keyValues[i], keys[i], nomalColor, choosingColor, scaleX, scaleY);
        }
    }

    public void InputAKey(string key)
    {
        // After the door has opened, key presses are ignored.
        if (_finish) return;
        _nowKey += key;
        // The entry is tested once it is as long as the password. Multi-character values can make
        // it longer: with password "123", values "12" and "34" give "1234", which is then cleared.
        if (_nowKey.Length >= password.Length)
        {
            // The right code without the needed steps is also cleared, so it has to be typed
            // again.
            if (_nowKey == password && Steps.CheckStep(step_Need))
            {
                _finish = true;
                if (!string.IsNullOrEmpty(step_Add))
                {
                    Steps.AddStep(step_Add);
                }
                ShowAndHide.ShowHide(sceneName, closePaths, openPaths, openTars, closeTars, doFade, doScale);
                SoundsManager.PlaySound_OpenDoor();
            }
            else
            {
                _nowKey = string.Empty;
                ClearButtonColor();
            }
        }
        // After a clear the display shows the empty entry.
        if (showText != null)
        {
            showText.text = _nowKey;
        }
    }

    /// <summary>
    /// Gives every key its normal colour back and makes it clickable again.
    /// </summary>
    public void ClearButtonColor()
    {
        foreach (var item in keys)
        {
            item.GetComponent<Image>().color = nomalColor;
            item.GetComponent<Image>().raycastTarget = true;
        }
    }
}
