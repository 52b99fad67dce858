/*
 * Draws a smoothed frame time and frame rate in the screen's top-left corner.
 */
using UnityEngine;
 
public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    void Update()
    {
        // Each frame moves the average 10% toward the new frame time: from 0.020, a 0.030 frame
        // makes it 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();
        Rect rect = new Rect(0, 0, w, h * 10 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 10 / 100;
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
