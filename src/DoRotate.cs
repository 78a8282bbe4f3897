using UnityEngine;

/// <summary>
/// The spinner shown while the store works.
/// </summary>
public class DoRotate : MonoBehaviour
{
    public static DoRotate instance;

    void Awake()
    {
        instance = this;
    }

    public static void HideRotate()
    {
        if (instance == null)
        {
            return;
        }
        instance.gameObject.SetActive(false);
    }
}
