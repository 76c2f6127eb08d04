using UnityEngine;
using UnityEngine.Events;

public class CheckLoading : MonoBehaviour
{
    [SerializeField] private UnityEvent onEndLoading;
    
    /// <summary>
    /// Invokes the event on every frame while LoadingScene.isLoading is false, not once.
    /// </summary>
    void Update()
    {
        if(!LoadingScene.isLoading)
        {
            onEndLoading.Invoke();
        }
    }
}
