/*
 * Moves a Santa model either by code or by an Animator, and hands restarts back to a FirstAnimType
 * set through SetCaller. With NewAnim false, it either spins about its Y axis at speed degrees per
 * second, or slides along local x toward 2, then wraps to -1 and calls caller.Restart.
 * EventHandler restarts only on the "SantaOut" state. SetCaller must run before either restart
 * path, because caller is otherwise null.
 */
using EasyAR;
using Sample;
using UnityEngine;
using UnityEngine.Serialization;

public class SantaRotator : MonoBehaviour {

    private FirstAnimType caller;
    public float speed = 1;
    public float movesped = 1;
    public bool rotator = true;
    public bool NewAnim = true;
    // Update is called once per frame
    void Update () {
        if (NewAnim == false) {
            if (rotator == true) {

                transform.Rotate (0, speed * Time.deltaTime, 0);
            } else {
                if (transform.localPosition.x < 2) {
                    transform.localPosition = new Vector3 (Mathf.MoveTowards (transform.localPosition.x, 2, movesped * Time.deltaTime), 0.26f, 0);
                } else {
                    transform.localPosition = new Vector3 (-1, 0.26f, 0);
                    caller.Restart ();
                }
            }

        }
    }
    public void EventHandler(string state)
    {
        if (state == "SantaOut")
        {
            caller.Restart();
        }
    }
    void OnEnable () {
        if (NewAnim == false) {
            if (rotator == false) {
                transform.localPosition = new Vector3 (-1, 0.26f, 0);

            } else {
                transform.localPosition = new Vector3 (0, 0.26f, 0);
            }
        }
    }

    public void SetCaller (FirstAnimType call) {
        caller = call;
        GetComponent<Animator> ().SetTrigger ("StartRun");
    }

    /// <summary>
    /// Each disable returns the model to its local origin with a fixed yaw.
    /// </summary>
    private void OnDisable () {
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = new Vector3 (0, -53.619f, 0);
    }

}
