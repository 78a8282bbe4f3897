/*
 * On start, destroys the tool named toolsName if the tool root has it, then saves tools.
 */
using UnityEngine;

public class ShowToDeTool : MonoBehaviour
{
    public string toolsName = "JieMiQi";

    private void Start()
    {
        var tool = Tools.ToolRoot.Find(toolsName);
        if (tool != null)
        {
            Destroy(tool.gameObject);
            GameSave.instance.SaveTools();
        }
    }
}
