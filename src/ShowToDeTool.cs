using UnityEngine;

public class ShowToDeTool : MonoBehaviour
{
    public string toolsName = "JieMiQi";

    private void Start()
    {
        // Removes the named tool once this object appears; absent tools are skipped without
        // saving.
        var j = Tools.ToolRoot.Find(toolsName);
        if (j != null)
        {
            Destroy(j.gameObject);
            GameSave.instance.SaveTools();
        }
    }
}
