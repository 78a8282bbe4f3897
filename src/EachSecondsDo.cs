/*
 * Each frame, fires one static callback after three seconds without a click or touch and another
 * every five seconds. A click or touch resets the idle timer and skips both checks for that frame.
 */
using UnityEngine;

public class EachSecondsDo : MonoBehaviour {
    public static System.Action DoSeconds3_NotDoing = () => {};
    public static System.Action DoSeconds5 = () => {};
    float seconds3;
    float seconds5;
    void Update () {
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0) {
            seconds3 = Time.time;
            return;
        }
        if (Time.time - seconds3 > 3f) {
            Seconds3Fun();
        }
        if (Time.time - seconds5 > 5f) {
            Seconds5Fun();
        }
    }
    private void Seconds3Fun () {
        DoSeconds3_NotDoing();
        seconds3 = Time.time;
    }
    private void Seconds5Fun () {
        DoSeconds5();
        seconds5 = Time.time;
    }
}
