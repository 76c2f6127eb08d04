/*
 * Image targets add themselves to a shared static list when they wake and subscribe to the
 * tracker's found, lost, load and unload events. When ManagerTimer.blockTracking is false, finding
 * a target hands it and its timeShowing to ManagerTimer.managerTimer. When it is true, any target
 * other than ManagerTimer.sampleImageTargetBehaviour is switched off on found and has its
 * activation flags cleared on lost. SetStateAll sets the activation flags of every registered
 * instance at once.
 */
using System.Collections.Generic;
using UnityEngine;
using EasyAR;

namespace Sample
{
    public class SampleImageTargetBehaviour : ImageTargetBehaviour
    {
        public static List<SampleImageTargetBehaviour> listSampleImageTargetBehaviour = new List<SampleImageTargetBehaviour>();
        List<GameObject> deActiveScene = new List<GameObject>();

        /// <summary>
        /// Passed to StartManagerTime when this target is found while tracking is not blocked.
        /// </summary>
        public float timeShowing = 0;


        /// <summary>
        /// Only sets the two flags on each instance; it does not call SetActive on any game object.
        /// </summary>
        public static void SetStateAll (bool state)
        {
            foreach (var item in listSampleImageTargetBehaviour)
            {
                item.GameObjectActiveControl = state;
                item.ActiveTargetOnStart = state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            TargetFound += OnTargetFound;
            TargetLost += OnTargetLost;
            TargetLoad += OnTargetLoad;
            TargetUnload += OnTargetUnload;
            listSampleImageTargetBehaviour.Add(this);
            
            // A target created while tracking is blocked starts hidden and will not activate
            // itself.
            if (ManagerTimer.blockTracking) {
                
                gameObject.SetActive(false);
                GameObjectActiveControl = false;
                ActiveTargetOnStart = false;
            }
                

        }

        private void OnTargetFound(TargetAbstractBehaviour behaviour)
        {
            Debug.Log("sample Found: " + Target.Id);

            if (ManagerTimer.blockTracking)
            {
                if (ManagerTimer.sampleImageTargetBehaviour != this)
                {
                    ActiveTargetOnStart = false;
                    GameObjectActiveControl = false;
                    gameObject.SetActive(false);
                }
                  
            }
            else
                ManagerTimer.managerTimer.StartManagerTime(this, timeShowing);


        }

        private void OnTargetLost(TargetAbstractBehaviour behaviour)
        {
            
            Debug.Log("sample Lost: " + Target.Id);
            
            
            // Unlike OnTargetFound, this clears the flags but leaves the game object active.
            if (ManagerTimer.blockTracking)
            {
                if (ManagerTimer.sampleImageTargetBehaviour != this)
                {
                    ActiveTargetOnStart = false;
                    GameObjectActiveControl = false;
                }

            }

        }

        private void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            Debug.Log("Load target (" + status + "): " + Target.Id + " (" + Target.Name + ")" + "  -> " + tracker);
            
            
        }

        private void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
        {
            Debug.Log("Unload target (" + status + "): " + Target.Id + " (" + Target.Name + ")" + "  -> " + tracker);
        }
    }
}
