/*
 * Click handler that steps an Image through the colors array supplied by Sets, then calls the
 * ColorKeyDoor's OpenDoor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickToChangeColor : MonoBehaviour, IPointerClickHandler
{
    ColorKeyDoor parent;
    Color[] colors;
    [HideInInspector]
    public int x;

    public void OnPointerClick(PointerEventData eventData)
    {
        // x is the index of the color shown. Because x starts at 0, the first click shows
        // colors[1], and x wraps to 0 after the last color.
        x++;
        if (x >= colors.Length) x = 0;
        GetComponent<Image>().color = colors[x];
        parent.OpenDoor();
    }

    public void Sets(ColorKeyDoor parent,Color[] colors)
    {
        this.parent = parent;
        this.colors = colors;
    }

    public static void AddClickToColor(GameObject go,ColorKeyDoor parent, Color[] colors)
    {
        go.AddComponent<ClickToChangeColor>().Sets(parent, colors);
    }
}
