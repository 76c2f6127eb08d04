/*
 * Sets progressImage's fill from a download's progress scaled by modifier, switching the
 * CanvasController scan panel on and then off around the change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressController : MonoBehaviour
{
    public Image progressImage;

 
    public void Start() {
        
    }
    
    public void ChangeProgress(Downloader.DownloadProgres download, float modifier) {
        Debug.Log("->> changeprogress");
        CanvasController.instance.Scan_panel_on();
        progressImage.fillAmount = download.progress * modifier;
        if(download.progress == 1) {
              Debug.Log("progress = 1");
        }
        CanvasController.instance.Scan_panel_off();
    }
    
}
