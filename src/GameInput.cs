/*
 * Turns mouse or touch presses into one Gesture object at a time, which other code reads through
 * the public gesture field, reached via Instance. Update starts a recording coroutine when a press
 * begins away from UI and no recording is running. The coroutine updates the gesture every frame,
 * sorts the press into tap, double tap, long tap, swipe, drag or pinch, then sets ready and clears
 * recorder. LateUpdate swaps a ready gesture for an empty one: one frame later for mouse input, at
 * once for touch input. RaycastGesture stores what lies under the current point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameInput : MonoBehaviour
{
    /// Settings

    [HideInInspector]
    public Gesture gesture;
    /// <summary>
    /// Gates the Debug.Log calls that name each mouse gesture; the touch path logs without checking
    /// it.
    /// </summary>
    public bool debugOn;
    /// <summary>
    /// When true, IsPointerOverUIObject always returns false, so presses over UI still start
    /// recordings and positions keep updating.
    /// </summary>
    public bool ignoreUi;
    /// <summary>
    /// Used both to turn screen points into rays and to turn them into world positions through
    /// Utility.
    /// </summary>
    public Camera myCamera;

    // Gesture control
    private Coroutine recorder;         // Gesture recorder coroutine

    // Virtual pad settings
    float virtualPadMaxDelta = 50f;     // Max swipe delta magnitude (measured in pixels)

    // Debugging
    private GameObject debugTouchSmooth;
    private GameObject debugTouchStart;
    private GameObject debugTouchCurrent;

    // Mobile related settings
    private bool mobileTouch;
    private bool forceMobile;

    /// <summary>
    /// Cached singleton; Instance searches the scene only while this is null, and returns null
    /// after logging an error if no GameInput is active.
    /// </summary>
    private static GameInput gameInput;
    public static GameInput Instance
    {
        get
        {
            if (gameInput == null)
            {
                gameInput = FindObjectOfType(typeof(GameInput)) as GameInput;
                if (!gameInput)
                {
                    Debug.LogError("There needs to be one active Gameinput script on a GameObject in your scene.");
                }
            }
            return gameInput;
        }
    }

    void Start()
    {
        // Decided once, so each session uses only the mouse recorder or only the touch recorder.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || forceMobile)
        {
            mobileTouch = true;
        }
        recorder = null;
        // Gives LateUpdate, which reads gesture.ready without a null check, an object from the
        // first frame.
        gesture = new Gesture();
    }

    void Update()
    {
        if (gesture != null)
        {
            // StartCoroutine runs the recorder up to its first yield inside this Update, setting
            // started; this line clears it on the next frame, so started is true for exactly one
            // frame per press.
            gesture.started = false;
        }

        // Relevant platform specific input handling
        if (recorder == null)
        {
            // A press that begins while recorder is still set is ignored, so recordings never
            // overlap.
            if (MouseInputStarted() && !mobileTouch)
            {
                if (IsPointerOverUIObject())
                {
                    return;
                }
                recorder = StartCoroutine(RecordGesture());
            }
            else if (MobileInputActivated() && mobileTouch)
            {
                if (IsPointerOverUIObject())
                {
                    return;
                }
                recorder = StartCoroutine(RecordTouchGesture());
            }
        }
    }

    /// <summary>
    /// Mouse gestures are kept one extra LateUpdate by setting flagged first, so they stay readable
    /// through the next frame; touch gestures are replaced in the first LateUpdate that sees them
    /// ready.
    /// </summary>
    void LateUpdate()
    {
        // After calling gesture just clear it to be ready to record again
        if (gesture.ready && !mobileTouch)
        {
            if (!gesture.flagged)
            {
                gesture.flagged = true;
            }
            else if (gesture.flagged)
            {
                gesture = new Gesture();
            }
        }
        else if (gesture.ready && mobileTouch)
        {
            gesture = new Gesture();
        }
    }

    IEnumerator RecordGesture()
    {
        // A new object per press keeps flags from the previous gesture from carrying over.
        gesture = new Gesture();
        gesture.touchPositionStart = Input.mousePosition;

        // Translate Unity Editor gesture touch coords to Handheld Mobile coords space for later extrap functions
        Vector2 touchPos = Utility.CurrentPointToScreenPoint(gesture.touchPositionStart, myCamera);
        // World-space start point; DrawTouchDebug uses this start copy to place its start marker.
        gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);
        gesture.z0TouchPositionStart = gesture.z0TouchPosition;
        gesture.touchCurrentPoint = Input.mousePosition;
        // Null when nothing lies within 200 units under the press point.
        gesture.hitGameobjectStart = RaycastGesture(gesture);

        float timer = 0;
        // Both timer and timeOut grow while the button is held, so the gap stays 0.15 s and
        // recording can only end about 0.15 s after release. Held 0.5 s, timeOut reaches about
        // 0.65 and the loop ends once timer passes it. A second click inside that gap is counted
        // by tapCount and keeps the window open.
        float timeOut = 0.15f;
        bool inputActive = true;
        int tapCount = 0;
        bool swiped = false;
        bool longTapped = false;

        gesture.activated = true;
        gesture.moveHold = true;
        gesture.started = true;

        while (inputActive)
        {
            timer += Time.deltaTime;

            // While over UI the positions are frozen, so touchDelta keeps its last value.
            if (!IsPointerOverUIObject())
            {
                gesture.touchCurrentPoint = Input.mousePosition;
                touchPos = Utility.CurrentPointToScreenPoint(gesture.touchCurrentPoint, myCamera);
                gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);
                gesture.touchDelta = gesture.touchPositionStart - gesture.touchCurrentPoint;
                RaycastGesture(gesture);
            }

            if (Input.GetMouseButton(0))
            {
                timeOut += Time.deltaTime;
                // Drag means more than 50 pixels from the press point while held; touchLengthTime
                // holds the time of the latest such frame.
                if (gesture.touchDelta.magnitude > 50f)
                {
                    gesture.drag = true;
                    gesture.touchLengthTime = timer;
                }

                // Counts time since the press, so any hold past 0.6 s marks a long tap even if the
                // pointer moved.
                if (timer > 0.6f)
                {
                    longTapped = true;
                }
            }
            else if (!Input.GetMouseButton(0))
            {
                // A release within 0.2 s of a press that already moved over 50 px becomes a swipe;
                // drag is cleared so the event block below can reach the swipe branch.
                if (gesture.drag && timer < 0.2f)
                {
                    gesture.drag = false;
                    swiped = true;
                }
            }

            // Closing the window stores the end point and a final delta, and refreshes the hit
            // fields from the current point.
            if (timer > timeOut)
            {
                gesture.touchPositionEnd = Input.mousePosition;
                gesture.touchDelta = gesture.touchPositionStart - gesture.touchPositionEnd;
                RaycastGesture(gesture);
                inputActive = false;
            }

            // One release means a tap; two or more inside the window mean a double tap.
            if (Input.GetMouseButtonUp(0))
            {
                tapCount++;
            }
            yield return null;
        }

        // Gesture Events
        gesture.activated = false;
        // Order sets precedence: a drag suppresses every other event, then long tap beats swipe,
        // swipe beats tap.
        if (!gesture.drag)
        {
            if (longTapped)
            {
                if (debugOn)
                {
                    Debug.Log("LongTap");
                }
                gesture.longTap = true;
            }
            else if (swiped)
            {
                if (debugOn)
                {
                    Debug.Log("Swipe");
                }
                gesture.swipe = true;
            }
            else if (tapCount == 1)
            {
                if (debugOn)
                {
                    Debug.Log("TAP");
                }
                gesture.singleTap = true;
                // A tap reports the press point as end and current point, so the hit fields
                // describe where the press began.
                gesture.touchPositionEnd = gesture.touchPositionStart;

                // Translate current touch point as new start
                gesture.touchCurrentPoint = gesture.touchPositionStart;
                touchPos = Utility.CurrentPointToScreenPoint(gesture.touchCurrentPoint, myCamera);
                gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);

                RaycastGesture(gesture);
            }
            else if (tapCount >= 2)
            {
                if (debugOn)
                {
                    Debug.Log("DOUBLE-TAP");
                }
                gesture.doubleTap = true;
                gesture.touchPositionEnd = gesture.touchPositionStart;

                // Translate current touch point as new start
                gesture.touchCurrentPoint = gesture.touchPositionStart;
                touchPos = Utility.CurrentPointToScreenPoint(gesture.touchCurrentPoint, myCamera);
                gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);

                RaycastGesture(gesture);
            }
        }
        else if (gesture.drag)
        {
            if (debugOn)
            {
                Debug.Log("Drag");
            }
        }
        else
        {
            if (debugOn)
            {
                Debug.Log("LongTap");
            }
        }
        // ready is set last, after every flag, and clearing recorder lets Update start the next
        // recording.
        gesture.moveHold = false;
        gesture.ready = true;
        recorder = null;
    }

    IEnumerator RecordTouchGesture()
    {
        gesture = new Gesture();
        gesture.activated = true;
        // Only the first touch drives position and hit tracking; a second finger matters only for
        // pinching.
        gesture.touchPositionStart = Input.touches[0].position;

        // Translate Touch gesture touch coords to Unity Editor "mouse coords" space for later extrap functions
        Vector2 touchPos = Utility.CurrentPointToScreenPoint(gesture.touchPositionStart, myCamera);
        gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);
        gesture.z0TouchPositionStart = gesture.z0TouchPosition;

        gesture.touchCurrentPoint = gesture.touchPositionStart;
        gesture.hitGameobjectStart = RaycastGesture(gesture);

        float timer = 0;
        // Baseline finger distance for pinch ratios; it is reset whenever a pinch finger begins.
        float tempResizeDelta = 1f;
        bool hasMoved = false;

        gesture.started = true;

        // The loop spans from the first finger down to the last finger up, so a pinch and a tap
        // can't form separate recordings.
        while (Input.touches.Length > 0)
        {
            timer += Time.deltaTime;
            if (!IsPointerOverUIObject())
            {
                gesture.touchCurrentPoint = Input.touches[0].position;
                touchPos = Utility.CurrentPointToScreenPoint(gesture.touchCurrentPoint, myCamera);
                gesture.z0TouchPosition = Utility.ViewportPosToWorldPos(touchPos, myCamera);
                gesture.touchDelta = gesture.touchPositionStart - gesture.touchCurrentPoint;
                RaycastGesture(gesture);
            }

            if (Input.touches.Length == 1)
            {
                gesture.resize = false;
                if (Input.touches[0].phase == TouchPhase.Stationary)
                {
                    gesture.drag = false;
                    gesture.moveHold = false;
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    hasMoved = true;
                    gesture.drag = true;
                    if (!IsPointerOverUIObject())
                    {
                        gesture.moveHold = true;
                    }
                    else
                    {
                        gesture.moveHold = false;
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    // On lift: under 0.3 s and more than 20 px from the start gives a swipe,
                    // otherwise a tap. Longer presses give a long tap only if no Moved phase was
                    // ever seen. Lifting after 0.2 s at 35 px sets swipe.
                    if (timer < 0.3f)
                    {
                        if (Vector3.Distance(gesture.touchPositionStart, gesture.touchCurrentPoint) > 20f)
                        {
                            gesture.swipe = true;
                        }
                        else
                        {
                            gesture.singleTap = true;
                        }
                    }
                    else if (!hasMoved)
                    {
                        gesture.longTap = true;
                    }
                }
            }

            if (Input.touches.Length == 2)
            {
                gesture.drag = false;
                // The first ratio of a pinch is taken against the distance where it began.
                if (Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began)
                {
                    tempResizeDelta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                }
                if (Input.touches[0].phase == TouchPhase.Moved || Input.touches[1].phase == TouchPhase.Moved)
                {
                    hasMoved = true;
                    gesture.resize = true;
                    float currentResizeDelta = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
                    // Changes under 10 px are ignored and report resizeDelta 1. Baseline 200 and
                    // spacing 230 give 1.15, and the baseline becomes 230; a move to 235 then
                    // reports 1. Because the baseline moves, each frame's ratio is relative to the
                    // last reported spacing.
                    if (currentResizeDelta >= tempResizeDelta + 10f || currentResizeDelta <= tempResizeDelta - 10f)
                    {
                        gesture.resizeDelta = currentResizeDelta / tempResizeDelta;
                        tempResizeDelta = currentResizeDelta;
                    }
                    else
                    {
                        gesture.resize = false;
                        gesture.resizeDelta = 1f;
                    }
                    Debug.Log("Resize change magnitude is " + gesture.resizeDelta.ToString());
                }
                else if (Input.touches[0].phase == TouchPhase.Stationary && Input.touches[1].phase == TouchPhase.Stationary)
                {
                    gesture.resize = false;
                    gesture.resizeDelta = 1f;
                }
            }
            yield return null;
        }
        gesture.activated = false;

        if (gesture.singleTap)
        {
            Debug.Log("Tap!");
        }

        // As in the mouse path, ready comes after all flags and recorder is cleared so a new touch
        // can start a recording.
        gesture.ready = true;
        recorder = null;
    }

    bool MouseInputStarted()
    {
        // True only on the frame the left button goes down, so a held button can't restart a
        // recording.
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }

        return false;
    }

    public bool MobileInputActivated()
    {
        if (Input.touchCount > 0)
        {
            // Only a first touch in its Began phase starts a recording; touches already in
            // progress are ignored.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Casts from myCamera through touchCurrentPoint for up to 200 units. A hit writes point,
    /// object and tag into the gesture and returns the object. A miss returns null and leaves the
    /// earlier hit fields as they were.
    /// </summary>
    GameObject RaycastGesture(Gesture gest)
    {
        // Raycast for GameObject under gesture touchpoint
        Ray ray = myCamera.ScreenPointToRay(gest.touchCurrentPoint);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 200f))
        {
            gest.hitPosition = hit.point;
            gest.hitGameobject = hit.collider.gameObject;
            gest.hitTag = hit.collider.gameObject.tag;
            return gest.hitGameobject;
        }

        return null;
    }

    //returns Vector from Screen Center (0,0) to their respective coordinates
    Vector3 VectorFromScreenCenter(Vector3 touchCoordinates)
    {
        // Offset from the screen centre, capped at virtualPadMaxDelta. A point 120 px right of
        // centre becomes (50, 0, 0); at 30 px it stays (30, 0, 0).
        Vector3 screenCenterDelta = new Vector3(touchCoordinates.x - (Screen.width / 2), touchCoordinates.y - (Screen.height / 2));
        if (screenCenterDelta.magnitude > virtualPadMaxDelta)
        {
            screenCenterDelta = Vector3.Normalize(screenCenterDelta) * virtualPadMaxDelta;
        }
        return screenCenterDelta;
    }

    /// <summary>
    /// While a drag is live, three small spheres are created on demand and moved to the gesture's
    /// world points; the smooth and current markers share one position. Otherwise all three are
    /// destroyed and the fields cleared, so the next drag creates new ones.
    /// </summary>
    public void DrawTouchDebug()
    {
        if (gesture != null && gesture.drag)
        {
            if (debugTouchSmooth == null)
            {
                GameObject newBall = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                newBall.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                debugTouchSmooth = newBall;
            }

            if (debugTouchStart == null)
            {
                GameObject newBall = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                newBall.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                debugTouchStart = newBall;
            }

            if (debugTouchCurrent == null)
            {
                GameObject newBall = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                newBall.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                debugTouchCurrent = newBall;
            }

            debugTouchSmooth.transform.position = gesture.z0TouchPosition;
            debugTouchStart.transform.position = gesture.z0TouchPositionStart;
            debugTouchCurrent.transform.position = gesture.z0TouchPosition;
        }
        else
        {
            Destroy(debugTouchSmooth);
            Destroy(debugTouchStart);
            Destroy(debugTouchCurrent);
            debugTouchStart = null;
            debugTouchSmooth = null;
            debugTouchCurrent = null;
        }
    }

    //Returns 'true' if we touched or hovering on Unity UI element.
    private bool IsPointerOverUIObject()
    {
        if (ignoreUi)
        {
            return false;
        }
        // Checks Input.mousePosition against every raycaster in the current EventSystem; any hit
        // at all counts as over UI.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
