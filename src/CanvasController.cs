/*
 * Drives the scan overlay and a sliding info panel, and pauses or resumes EasyAR image tracking
 * and cloud recognition around that panel. A single instance is published in a static field so
 * other scripts can call Scan_panel_on when a scene resets. Scan_panel_off fades the overlay out
 * and sets State to Open, the only state in which OpenInfo and CloseInfo act. Each of those sets a
 * transitional state at once and the final state when its 0.4 s tween completes, so repeat taps
 * during a slide are ignored.
 */
using UnityEngine;
using DG.Tweening;
using EasyAR;
using UnityEngine.Events;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it only after this object has woken.
    /// </summary>
    public static CanvasController instance;
    public GameObject[] ScanPanel;
    public Image[] ScanPanelImg;
    public RectTransform infoPanel;
    public RectTransform mainPanel;
    public ImageTrackerBehaviour easyArHandler;
    public CloudRecognizerBaseBehaviour cloudRecognizer;
    [SerializeField] WindowState State;
    [SerializeField] private GameObject Stop_btn;

    //Windows positions
    private Vector2 OpenPosition = new Vector2(0, 0);
    /// <summary>
    /// Hidden position: the panel sits 1080 units to the left of its open anchor.
    /// </summary>
    private Vector2 ClosePosition = new Vector2(-1080, 0);

    //Colors
    Color fader = new Color32(255,255,255, 180);

    //Awake
    void Awake()
    {
        State = WindowState.Open;
        instance = this;
    }

    //Start
    void Start()
    {
        // Replaces the Open set in Awake, so the info panel cannot open until Scan_panel_off has
        // run.
        State = WindowState.Close;
    }

    public void Scan_panel_off()
    {
        Debug.Log("(2)--> Sharic_Panel_Off");
        foreach (Image img in ScanPanelImg)
        {
            // The name check ignores case. Images whose name contains "infobutt" also close the
            // side menu through OpenCloseSides, and every image fades to transparent over 1 s.
            if (img.gameObject.name.ToLower().Contains("infobutt"))
            {
                img.DOFade(0, 1);
                OpenCloseSides.close();
            }
            else
            {
                img.DOFade(0, 1);
            }
        }
        
        State = WindowState.Open;
        Stop_btn.SetActive(true);
    }
    public void Scan_panel_on()
    {
        Stop_btn.SetActive(false);
        
        Debug.Log("(1)--> Sharic_Panel_On");
        foreach (Image img in ScanPanelImg)
        {
            // Dark tint images fade back only to 60% opacity and all others to full. The info
            // button also reopens the side menu.
            if (img.gameObject.name.ToLower().Contains("darktin"))
            {
                img.DOFade(0.6f, 1);
            }else if (img.gameObject.name.ToLower().Contains("infobutt"))
            {
                img.DOFade(1, 1);
                OpenCloseSides.open();
            }
            else
            {
                img.DOFade(1, 1);
            }
        }

        State = WindowState.Close;
    }
    
    
    //InfoOpen Function
    public void OpenInfo()
    {
        if(State == WindowState.Open)
        {
            infoPanel.gameObject.SetActive(true);
            // Tracking and detection stop before the panel slides in and restart only after
            // CloseInfo has slid it fully out.
            easyArHandler.StopTrack();
            cloudRecognizer.StopDetect();
            infoPanel.DOAnchorPos(OpenPosition,0.4f).OnComplete(()=>{State = WindowState.Open;});
            State = WindowState.Opening;
        }
    }

    //InfoClose Function
    public void CloseInfo()
    {
        if(State == WindowState.Open)
        {
            infoPanel.DOAnchorPos(ClosePosition,0.4f).OnComplete(()=>
            {
                State = WindowState.Close;
                easyArHandler.StartTrack();
                cloudRecognizer.StartDetect();
                infoPanel.gameObject.SetActive(false);
            });
            State = WindowState.Closing;
        }
    }
}
