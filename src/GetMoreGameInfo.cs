using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetMoreGameInfo : MonoBehaviour
{
    public static string[] urls;
    public static List<Sprite> imas;
    public static bool requestFinish = false;
    public static GetMoreGameInfo instance;
    public Coroutine getInfoCor;
    public string serverAddress = "http://203.0.113.10/new_eescape_room/";
    private void Start()
    {
        ADManager adMg = ADManager.Instance;
        if (instance == null) instance = this;
    }
    /// <summary>
    /// Fetches a line-based config and then one image per remaining line. requestFinish is set even
    /// when a request fails. If the config fails, urls keeps its previous value, which may be null.
    /// </summary>
    public IEnumerator GetInfo()
    {
        WWW txt = new WWW(serverAddress + "config.txt");
        yield return txt;
        if (txt.error != null)
        {
            Debug.Log(txt.error);
        }
        else
        {
            Debug.Log(txt.text);
            string[] lines = txt.text.Split(new char[] { '\n' });
            List<string> files = new List<string>();
            for (int i = 0; i < lines.Length; i++)
            {
                string s = lines[i].Trim();
                // A line too short for its "#image#id" ending, such as the empty one after a last
                // newline, is skipped.
                if (s.Length < 6)
                {
                    continue;
                }
                // Each line's last three characters are compared with PJSwitch.ID, and a matching
                // line is left out.
                string id = s.Substring(s.Length - 3, 3);
                if (id!=PJSwitch.ID)
                {
                    files.Add(s);
                }
            }
            urls = files.ToArray();
        }
        imas = new List<Sprite>();
        for (int i = 0; urls != null && i < urls.Length; i++)
        {
            // The image name is the fifth character from the end of the line. A failed image is
            // null, so imas keeps the indices of urls.
            string ima = serverAddress + urls[i].Substring(urls[i].Length - 5, 1) + ".JPG";
            WWW www = new WWW(ima);
            yield return www;
            if (www.error != null)
            {
                Debug.Log(www.error);
                imas.Add(null);
            }
            else
            {
                imas.Add(Sprite.Create(www.texture,new Rect(0,0,www.texture.width,www.texture.height),new Vector2(0.5f,0.5f)));
            }
        }

        requestFinish = true;
    }


}
