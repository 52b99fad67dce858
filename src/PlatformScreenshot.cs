/*
 * Shares a screenshot: the public method starts a coroutine that captures the screen, hands the
 * PNG bytes to Platform, frees the texture and raises screenShotEvent.
 */
using UnityEngine;
using System;
using System.Collections;

public class PlatformScreenshot : MonoBehaviour {
    public static event Action screenShotEvent;

    public void SharePngByteArrayOnUiThread() {
        StartCoroutine(TakeScreenShot());
    }

    private IEnumerator TakeScreenShot() {
        // ReadPixels must run after the frame is fully rendered, or the capture could be
        // incomplete.
        yield return new WaitForEndOfFrame();
        var screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();
        Platform.instance.ShareScreenshot(screenshot.EncodeToPNG());
        Destroy(screenshot);
        if (screenShotEvent != null) {
            screenShotEvent();
        }
    }



}
