/*
 * Keeps one level's progress in a DataForSave object and stores it as JSON in PlayerPrefs under
 * "Y" plus the level number, so level 3 uses "Y3". Awake loads that record, and Start replays the
 * finished steps and rebuilds missing tools. The Save and Remove methods edit the stored paths
 * (opened, deleted, hidden), steps and tools, then write the whole record back. OpenOjs, DeletOjs
 * and FalseOjs apply those paths to objects under PanelManager.panel, using paths that
 * GetEntirePath builds relative to the object named "Panel".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSave : MonoBehaviour
{
    public DataForSave df = new DataForSave();
    /// <summary>
    /// Awake sets this. Every method reads and writes instance.df rather than its own df, so the
    /// last GameSave to wake owns the record.
    /// </summary>
    public static GameSave instance;
    private void Awake()
    {
        instance = this;
        // PlayerPrefs.GetString returns an empty string for a missing key, and DeletData writes an
        // empty string, so both cases keep the fresh DataForSave.
        string s = PlayerPrefs.GetString("Y" + GameStart.level.ToString());
        if (s!=string.Empty)
        {
            instance.df = JsonUtility.FromJson<DataForSave>(s);
        }
    }
    private void Start()
    {
        // Awake has already loaded df by now, so the replay below sees the saved record.
        PanelManager.GetInstance();
        AddSteps();
        InitTools();
    }
    public void SaveSetFalse(string name)
    {
        if (instance.df.falseNames != null && instance.df.falseNames.Length > 0)
        {
            List<string> strs = new List<string>();
            strs.AddRange(instance.df.falseNames);
            // Duplicates are skipped, so each name is stored once and the single Remove in
            // RemoveFalseNames clears it fully.
            if (!strs.Contains(name)) strs.Add(name);
            instance.df.falseNames = strs.ToArray();
        }
        else
        {
            instance.df.falseNames = new string[] { name };
        }
        // Hiding an object cancels its saved opened state, so OpenOjs will not reactivate it.
        ReMoveOpenPath(name);
        SaveDataToJson();
    }
    public void SaveSetFalse(Transform tr)
    {
        if (tr != null)
        {
            SaveSetFalse(GetEntirePath(tr));
        }
    }
    public void RemoveFalseNames(string name)
    {
        if (instance.df.falseNames == null || name == string.Empty) return;
        List<string> strs = new List<string>();
        strs.AddRange(instance.df.falseNames);
        strs.Remove(name);
        instance.df.falseNames = strs.ToArray();
        SaveDataToJson();
    }
    private void AddSteps()
    {
        if (instance.df.finishSteps != null && instance.df.finishSteps.Length>0)
        {
            foreach (string s in instance.df.finishSteps)
            {
                Steps.AddStep(s);
                Debug.Log(s);
            }
        }
    }
    private void InitTools()
    {
        if (instance.df.toolsHaving!=null && instance.df.toolsHaving.Length > 0)
        {
            for (int i = 0; i < instance.df.toolsHaving.Length; i++)
            {
                // The tool arrays are parallel: index i of toolsType, toolsTimes, toolsCombineName
                // and toolsReadName belongs to toolsHaving[i], because DelaySaveTools fills them
                // all in one loop. Entries named "Tool" and tools already under ToolRoot are
                // skipped, so a reload adds no duplicates.
                if (instance.df.toolsHaving[i]!="Tool"&& Tools.ToolRoot.Find(instance.df.toolsHaving[i]) == null)
                {
                    Tools.InitTool(instance.df.toolsHaving[i], instance.df.toolsHaving[i], (ToolType)instance.df.toolsType[i],instance.df.toolsTimes[i],instance.df.toolsCombineName[i],instance.df.toolsReadName[i]);
                }
            }
        }
    }
    public void OpenOjs()
    {
        if (instance.df.openPath != null && instance.df.openPath.Length > 0)
        {
            List<string> list = new List<string>();
            // A path that is also listed in deletePath is not reopened.
            if (instance.df.deletePath != null) list.AddRange(instance.df.deletePath);
            foreach (string s in instance.df.openPath)
            {
                if (!(s == string.Empty)&& !list.Contains(s))
                {
                    Transform tr = PanelManager.panel.Find(s);

                    if (tr != null)
                    {
                        tr.gameObject.SetActive(true);
                        Image img = tr.GetComponent<Image>();
                        // Only alpha is raised to 1 and the rgb values are kept, so a transparent
                        // image becomes fully visible.
                        if (img != null) img.color = new Color(img.color.r, img.color.g, img.color.b, 1);

                    }
                }
            }
        }

    }
    public void DeletOjs()
    {
        if (instance.df.deletePath != null && instance.df.deletePath.Length > 0)
        {
            foreach (string s in instance.df.deletePath)
            {
                if (s == string.Empty)
                {
                    Debug.Log("empty");
                }
                Transform tr = PanelManager.panel.Find(s);
                if (tr != null)
                {
                    Destroy(tr.gameObject);
                }
            }
        }
    }
    public void FalseOjs()
    {
        if (instance.df.falseNames != null && instance.df.falseNames.Length > 0)
        {
            foreach (string s in instance.df.falseNames)
            {
                if (s == string.Empty)
                {
                    Debug.Log("empty");
                }
                else
                {
                    Transform tr = PanelManager.panel.Find(s);
                    if (tr != null)
                    {
                        tr.gameObject.SetActive(false);
                    }
                }
            }
        }

    }

    public void SaveStep(string step)
    {
        if (instance.df.finishSteps != null && instance.df.finishSteps.Length > 0)
        {
            List<string> list = new List<string>();
            foreach (string s in instance.df.finishSteps)
            {
                list.Add(s);
            }
            // Steps stay unique and in completion order, and AddSteps replays them in that order
            // on the next load.
            if (!list.Contains(step)) list.Add(step);
            instance.df.finishSteps = list.ToArray();
        }
        else
        {
            instance.df.finishSteps = new string[] { step };
        }
        SaveDataToJson();
    }
    public void SaveTools()
    {
        // The coroutine reads ToolRoot 0.1 seconds later, after changes made in the same frame
        // have taken effect.
        StartCoroutine(DelaySaveTools());
    }
    IEnumerator DelaySaveTools()
    {
        yield return new WaitForSeconds(0.1f);
        List<string> havingLs = new List<string>();
        List<string> list = new List<string>();
        List<int> typeLs = new List<int>();
        List<int> numLs = new List<int>();
        List<string> combnameLs = new List<string>();
        List<string> readnameLs = new List<string>();
        if (instance.df.toolsGot != null)
        {
            // toolsGot starts from the saved list and only grows, so every tool ever held stays in
            // it. toolsHaving and the other arrays are rebuilt from ToolRoot's current children.
            list.AddRange(instance.df.toolsGot);
        }
        foreach (Transform t in Tools.ToolRoot)
        {
            havingLs.Add(t.name);
            if (!list.Contains(t.name))
            {
                list.Add(t.name);
            }
            // Each child is expected to carry ClickOnTools. Its type is stored as an int so
            // InitTools can cast it back to ToolType.
            ClickOnTools cot = t.GetComponent<ClickOnTools>();
            typeLs.Add((int)cot.GetToolType());
            numLs.Add(cot.useTimes);
            combnameLs.Add(cot.combineName);
            readnameLs.Add(cot.readName);
        }
        instance.df.toolsGot = list.ToArray();
        instance.df.toolsHaving =havingLs.ToArray();
        instance.df.toolsType =typeLs.ToArray();
        instance.df.toolsTimes = numLs.ToArray();
        instance.df.toolsCombineName = combnameLs.ToArray();
        instance.df.toolsReadName = readnameLs.ToArray();
        SaveDataToJson();
    }

    public void SaveDeletePath(string path)
    {
        if (path == string.Empty) return;
        if (instance.df.deletePath != null && instance.df.deletePath.Length > 0)
        {
            List<string> list = new List<string>();
            foreach (string s in instance.df.deletePath)
            {
                list.Add(s);
            }
            if (!list.Contains(path)) list.Add(path);
            // Deleting a path also drops it from openPath. It stays in deletePath until
            // DeletePathRemove takes it out.
            ReMoveOpenPath(path);
            instance.df.deletePath = list.ToArray();
        }
        else
        {
            ReMoveOpenPath(path);
            instance.df.deletePath = new string[] { path };
        }
        SaveDataToJson();
    }
    public void SaveDeletePath(Transform tr)
    {
        if (tr != null)
        {
            SaveDeletePath(GetEntirePath(tr));
        }
    }
    public void DeletePathRemove(string str)
    {
        if (instance.df == null) return;
        if(instance.df.deletePath == null) return;
        List<string> strings = new List<string>();
        strings.AddRange(instance.df.deletePath);
        strings.Remove(str);
        instance.df.deletePath = strings.ToArray();
        SaveDataToJson();
    }

    public void SaveOpenPath(string path)
    {
        if (path == string.Empty) return;
        if (instance.df.openPath != null && instance.df.openPath.Length > 0)
        {
            List<string> list = new List<string>();
            list.AddRange(instance.df.openPath);
            if (!list.Contains(path)) list.Add(path);
            // Opening a path clears its hidden state, the reverse of SaveSetFalse.
            RemoveFalseNames(path);
            instance.df.openPath = list.ToArray();
        }
        else
        {
            RemoveFalseNames(path);
            instance.df.openPath = new string[] { path };
        }
        SaveDataToJson();
    }
    public void SaveOpenPath(Transform tr)
    {
        if (tr != null)
        {
            SaveOpenPath(GetEntirePath(tr));
        }
    }
    public void ReMoveOpenPath(string path)
    {
        if (path == string.Empty || instance.df.openPath == null) return;
        List<string> strs = new List<string>();
        strs.AddRange(instance.df.openPath);
        strs.Remove(path);
        instance.df.openPath = strs.ToArray();
        // The change is written at once. When SaveSetFalse or SaveDeletePath calls this, the
        // record is written again with the caller's own update.
        SaveDataToJson();
    }
    private void SaveDataToJson()
    {
        string str = JsonUtility.ToJson(instance.df);
        PlayerPrefs.SetString("Y" + GameStart.level.ToString(), str);
    }

    /// <summary>
    /// Clears the stored save for the level by writing an empty string, which Awake treats as no
    /// save. It also clears the steps held in memory.
    /// </summary>
    public void DeletData(int level)
    {
        PlayerPrefs.SetString("Y"+level, string.Empty);
        Steps.ClearSteps();
    }

    public static string GetEntirePath(Transform tr)
    {
        // A null transform gives an empty string, which SaveDeletePath and SaveOpenPath ignore.
        if (tr == null) return string.Empty;
        return GetEntirePath(tr, string.Empty);
    }
    static string GetEntirePath(Transform tr, string path)
    {
        // Walks up until the parent is null or named "Panel", putting each parent's name in front.
        // For Panel/A/B/C, starting at C the path becomes "B/C", then at B it becomes "A/B/C". At
        // A the parent is Panel, so "A/B/C" is returned, a relative path for Transform.Find. A
        // direct child of Panel yields an empty string.
        if (tr.parent != null && tr.parent.name != "Panel")
        {
            if (path == string.Empty)
                path = tr.name;

            path = path.Insert(0, tr.parent.name + "/");
            path = GetEntirePath(tr.parent, path);
        }
        return path;
    }
}
/// <summary>
/// JsonUtility serializes the public instance fields. The static instance is not part of the JSON.
/// </summary>
public class DataForSave
{
    public string[] finishSteps;
    public string[] toolsHaving;
    public string[] toolsCombineName;
    public string[] toolsReadName;
    public int[] toolsType;
    public string[] toolsGot;
    public int[] toolsTimes;
    public string[] deletePath;
    public string[] openPath;
    public string[] falseNames;
    public static DataForSave instance;
}
