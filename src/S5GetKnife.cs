/*
 * Gives back the S4Knife_Final tool 0.2 seconds after start when the tool root lacks it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class S5GetKnife : MonoBehaviour
{
    private void Start()
    {
        Invoke("GetKnife", 0.2f);
    }

    void GetKnife()
    {
        // 掉了之后 砍树没有刀了
        if (Tools.ToolRoot.Find("S4Knife_Final") == null)
        {
            // The null check above leaves an existing knife alone rather than adding another.
            Tools.InitTool("S4Knife_Final", "S4Knife_Final", ToolType.Untagged);
            GameSave.instance.SaveTools();
        }
    }
}
