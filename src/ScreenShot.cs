using UnityEngine;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour {

    public int scaleFactor = 3;

    void Update () {
        if (Input.GetKeyUp(KeyCode.P)) {
            // Named by the time since start, so each capture gets its own file.
            ScreenCapture.CaptureScreenshot ("SomeLevel + " + Time.time, scaleFactor);
        }
    }
}
