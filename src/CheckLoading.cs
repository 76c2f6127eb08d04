using UnityEngine;
using UnityEngine.Events;

public class CheckLoading : MonoBehaviour
{
    [SerializeField] private UnityEvent onEndLoading;
    
    /// <summary>
    /// Invokes the event once, on the first frame LoadingScene.isLoading is false.
    /// </summary>
    void Update()
    {
        if(!LoadingScene.isLoading)
        {
            onEndLoading.Invoke();
            enabled = false;
        }
    }
}
