using UnityEngine;

/// <summary>
/// One pointer gesture as GameInput records it.
/// </summary>
public class Gesture
{
    public bool started;
    public bool activated;
    public bool ready;
    public bool flagged;
    public bool drag;
    public bool moveHold;
    public bool singleTap;
    public bool doubleTap;
    public bool longTap;
    public bool swipe;
    public bool resize;
    public float resizeDelta = 1f;

    // Screen pixels.
    public Vector3 touchPositionStart;
    public Vector3 touchPositionEnd;
    public Vector3 touchCurrentPoint;
    public Vector3 touchDelta;
    public float touchLengthTime;

    // World points on the z = 0 plane.
    public Vector3 z0TouchPosition;
    public Vector3 z0TouchPositionStart;

    public GameObject hitGameobject;
    public GameObject hitGameobjectStart;
    public Vector3 hitPosition;
    public string hitTag;
}
