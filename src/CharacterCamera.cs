/*
 * Moves a child camera between poses and gives it short shakes. MoveCameraTo detaches the camera
 * from the character and eases it onto a given transform. ResetCamera eases it back to the pose
 * recorded at Start and re-attaches it. Both calls share one move coroutine keyed by
 * currentTarget, so a repeated call for the same target does nothing and a call for a new target
 * restarts the move. A shake jitters the camera's local position and stops, restoring that
 * position, as soon as a move is running.
 */
using UnityEngine;
using System.Collections;

public class CharacterCamera : MonoBehaviour {
    public bool testCameraShake;
    private Camera cam;
    private Transform startTransform;
    private bool playerHasControl = true;
    private Coroutine moveCameraCoroutine;
    private Transform currentTarget;
    Coroutine screenShakeCoroutine;

    /// <summary>
    /// The setter acts only on a change. True parents the camera under this object so it follows
    /// the character, and false detaches it so it holds its world pose during scripted moves.
    /// </summary>
    public bool PlayerHasControl
    {
        get
        {
            return playerHasControl;
        }
        set
        {
            if(playerHasControl != value)
            {
                playerHasControl = value;
                if (playerHasControl)
                {
                    cam.transform.SetParent(transform);
                }
                else
                {
                    cam.transform.SetParent(null);
                }
            }
        }
    }

    void Start() {
        cam = GetComponentInChildren<Camera>();
        // Both cam and startTransform are set here, so MoveCameraTo and ResetCamera must not be
        // called before Start has run.
        RecordCameraStartTransform();
    }
	
    public void MoveCameraTo(Transform t)
    {        
        if (CheckIfMovingAndCallMoveCoroutine(t))
        {
            PlayerHasControl = false;
        }
    }
    public void ResetCamera()
    {
        if (CheckIfMovingAndCallMoveCoroutine(startTransform))
        {
            PlayerHasControl = true;
        }
    }

    public void ScreenShake()
    {
        // Only one shake runs at a time, and none starts during a camera move.
        if (screenShakeCoroutine == null && moveCameraCoroutine == null)
            screenShakeCoroutine = StartCoroutine(ScreenShakeCoroutine());
    }

    void Update () {
        if (testCameraShake)
        {
            testCameraShake = false;
            ScreenShake();
        }
    }

    IEnumerator ScreenShakeCoroutine()
    {
        Debug.Log("Screenshake.");
        Vector3 camStart = cam.transform.localPosition;
        float timer = 0;
        float ranSpeed = Random.Range(1f, 2f);
        // With ranSpeed between 1 and 2, the jitter phase lasts 1/ranSpeed seconds, 0.5 to 1 s.
        // shakeAmount falls by the same amount that timer rises.
        float shakeAmount = Random.Range(0.4f, 2f);
        while (timer < 1)
        {
            if (moveCameraCoroutine != null)
            {
                cam.transform.localPosition = camStart;
                screenShakeCoroutine = null;
                yield break;
            }

            cam.transform.localPosition = camStart + (Random.insideUnitSphere * shakeAmount);
            yield return 0;
            shakeAmount -= Time.deltaTime * ranSpeed;
            timer += Time.deltaTime * ranSpeed;
        }

        Vector3 endPos = cam.transform.localPosition;

        timer = 0;

        // The return phase eases from the last jittered offset back to camStart over about 1/8 s.
        while (timer < 1)
        {
            if (moveCameraCoroutine != null)
            {
                cam.transform.localPosition = camStart;
                screenShakeCoroutine = null;
                yield break;
            }

            timer += Time.deltaTime * 8;
            cam.transform.localPosition = Vector3.Lerp(endPos, camStart, timer);
            yield return 0;
        }

        screenShakeCoroutine = null;
    }

    /// <summary>
    /// Returns true only when the target changed, and only then do the callers switch
    /// PlayerHasControl. A running move is stopped and restarted from the camera's current pose
    /// toward the new target.
    /// </summary>
    bool CheckIfMovingAndCallMoveCoroutine(Transform t)
    {
        if (t != currentTarget)
        {
            currentTarget = t;
            if (moveCameraCoroutine == null)
            {
                moveCameraCoroutine = StartCoroutine(MoveCameraToCoroutine(t));
            }
            else
            {
                Debug.Log("Cancelled out of camera move coroutine, other call was made during it.");
                StopCoroutine(moveCameraCoroutine);
                moveCameraCoroutine = StartCoroutine(MoveCameraToCoroutine(t));

            }
            return true;
        }
        return false;
    }

    IEnumerator MoveCameraToCoroutine(Transform t)
    {
        Vector3 startPos = cam.transform.position;
        Quaternion startRot = cam.transform.rotation;
        float timer = 0;

        // The move takes about 1/3 s. The loop ends once timer reaches 1, just short of the
        // target, so the pose is set on the target after it.
        while (timer < 1)
        {            
            cam.transform.position = Vector3.Lerp(startPos, t.transform.position, timer);
            cam.transform.rotation = Quaternion.Lerp(startRot, t.transform.rotation, timer);

            timer += Time.deltaTime * 3;
            yield return 0;
        }
        // Snaps exactly onto the target, because the lerp stops just before it.
        cam.transform.position = t.transform.position;
        cam.transform.rotation = t.transform.rotation;

        // Clearing this lets ScreenShake start again and stops any running shake from aborting.
        moveCameraCoroutine = null;
    }

    void RecordCameraStartTransform()
    {
        // Stored as a child object so the reset pose moves with the character.
        startTransform = new GameObject("CameraStartTransform").transform;
        startTransform.SetParent(transform);
        startTransform.position = cam.transform.position;
        startTransform.rotation = cam.transform.rotation;
    }
}
