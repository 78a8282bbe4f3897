/*
 * On start, saves S6RabbitGetting as opened and both S6HatShowing and S6BranchShowing as deleted.
 */
using UnityEngine;

public class S6Rabbit : MonoBehaviour
{
    private void Start()
    {
        GameSave.instance.SaveOpenPath("Secondary/S6RabbitBG/S6RabbitGetting");
        GameSave.instance.SaveDeletePath("Secondary/S6RabbitBG/S6HatShowing");
        GameSave.instance.SaveDeletePath("Secondary/S6RabbitBG/S6BranchShowing");
    }
}
