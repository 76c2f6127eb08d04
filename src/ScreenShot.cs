using UnityEngine;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour {

    public int scaleFactor = 3;

    void Update () {
        if (Input.GetKeyUp(KeyCode.P)) {
            // Time.deltaTime is the frame length, not a timestamp, so two captures can get the
            // same name and overwrite each other.
            ScreenCapture.CaptureScreenshot ("SomeLevel + " + Time.deltaTime, scaleFactor);
        }
    }
}
