/*
 * Routes named events to a FirstAnimType, looking it up under the grandparent the first time one
 * is needed.
 */
using System;
using UnityEngine;

public class PropertyHolder : MonoBehaviour
{
    public FirstAnimType anim1;

    public void EventHandler(string eventName)
    {
        if (eventName == "FirstAnimation")
        {
            if(anim1 == null)
                anim1 = transform.parent.parent.GetComponentInChildren<FirstAnimType>();
            anim1.FireMelodyStart();
        }
        else if (eventName == "FirstLogoOut")
        {
            // Uses anim1 without the lookup, so the field must be set or a FirstAnimation event
            // must have come first.
            anim1.SantaStart();
        }
    }
}
