/*
 * Drives a horizontally paged menu by combining a target page position with a live drag offset
 * into currentPosition, which the RectTransform eases toward every frame. While active, Update
 * passes a held gesture to DragMenu, which records the offset and, past a threshold, the swipe
 * direction. When the gesture ends, SnapMenuToPosition shifts the target by one canvas width and
 * clears the offset. SetMenu jumps straight to a named page, Active pauses gesture handling for
 * popups, and DistanceToMenu reports how far each page is from screen centre.
 */
using UnityEngine;
using UnityEngine.UI;
using FingerClient;


public class MenuDrag : MonoBehaviour
{
    public enum Menu {RaceMenu, CarMenu}
    private enum MoveType{none,Right,Left}

    public GameObject carMenu;
    public GameObject raceMenu;
    public GameObject clickMask;

    /// <summary>
    /// The current page's target position; SnapMenuToPosition keeps its x between 0 and
    /// canvasWidth.
    /// </summary>
    private Vector3                 raceMenuPosition; 
    /// <summary>
    /// Drag offset added to the target while a gesture is held; it is zeroed on release and by
    /// SetMenu.
    /// </summary>
    private Vector3                 raceMenuPosDelta; 
    private RectTransform           rt;
    private MoveType                currentMove;
    private float                   canvasWidth;
    private bool                    isActive;

    static private MenuDrag menuDrag;
    static public MenuDrag instance{get{
        if(menuDrag==null)
        {
            menuDrag = FindObjectOfType<MenuDrag>();
            if(menuDrag==null)
                Debug.Log("Menudrag missing from the scene!");
        }
        return menuDrag;
    }}

    private const float     CARMENU_POSITION_X = 800f;
    private const float     RACEMENU_POSITION_X = 0f;

    public Vector3 currentPosition{get{
        // Clamping the offset to ±canvasWidth stops a long drag from pulling the menu more than
        // one page from its target.
        Vector3 offset = new Vector3(Mathf.Clamp(raceMenuPosDelta.x,-canvasWidth,canvasWidth),0f,0f);
        return raceMenuPosition + offset;
    }}

    void Start()
    {
        canvasWidth = transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        rt = gameObject.GetComponent<RectTransform>();
        raceMenuPosition = rt.anchoredPosition;
        clickMask.SetActive(false);
        isActive = true;
    }

    void Update()
    {
        if(isActive)
        {
            if(GameInput.Instance.gesture.activated)
                DragMenu();
            else
                SnapMenuToPosition();
        }
        // The click mask is shown only while the drag offset exceeds 20 units. This check runs
        // even while the menu is inactive.
        if(raceMenuPosDelta.magnitude > 20f)
            clickMask.SetActive(true);
        else
            clickMask.SetActive(false);
        // MoveMenu also runs while inactive, so a SetMenu call still animates when gestures are
        // paused.
        MoveMenu();
    }

    public void Active(bool activeState)
    {
        isActive = activeState;
    }

    public void SetMenu(Menu menu)
    {
        raceMenuPosDelta = Vector3.zero;
        switch(menu)
        {
            case Menu.CarMenu:
            raceMenuPosition = new Vector3(CARMENU_POSITION_X,0f,0f);
            break;
            case Menu.RaceMenu:
            raceMenuPosition = Vector3.zero;
            break;
            default:
            raceMenuPosition = Vector3.zero;
            break;
        }
    }

    public float DistanceToMenu(Menu menu)
    {
        switch(menu)
        {
            case Menu.CarMenu:
            return Mathf.Abs(Utility.CurrentPointToScreenPoint(carMenu.GetComponent<RectTransform>().position,GameInput.Instance.myCamera).x - 0.5f);
            case Menu.RaceMenu:
            return Mathf.Abs(Utility.CurrentPointToScreenPoint(raceMenu.GetComponent<RectTransform>().position,GameInput.Instance.myCamera).x - 0.5f);
            default:
            return 0f;
        }
    }

    private void MoveMenu()
    {
        // Lerping by deltaTime×8 closes a fraction of the remaining gap each frame, an ease-out
        // that approaches the target without landing on it exactly.
        rt.anchoredPosition = Vector3.Lerp(rt.anchoredPosition,currentPosition,Time.deltaTime * 8f);
    }

    private void DragMenu()
    {
        // Touch movement of 200 units or less leaves the offset unchanged. Example with
        // canvasWidth 1000 and touchDelta.x −300: the offset becomes +300, and because −300 < −200
        // (20% of the width) the move is Left, so on release the target moves from 0 to 1000.
        if(Mathf.Abs(GameInput.Instance.gesture.touchDelta.x) > 200f)
        {
            float delta = GameInput.Instance.gesture.touchDelta.x;
            raceMenuPosDelta = new Vector3(-delta,0f,0f);
            if(delta<-canvasWidth*0.2f)
                currentMove = MoveType.Left;
            if(delta>canvasWidth*0.2f)
                currentMove = MoveType.Right;
        }
    }

    private void SnapMenuToPosition()
    {
        if(currentMove != MoveType.none)
        {
            if(currentMove == MoveType.Left)
            {
                raceMenuPosition += Vector3.right * canvasWidth;
            }
            else if(currentMove == MoveType.Right)
            {
                raceMenuPosition += Vector3.left * canvasWidth;
            }
            // The clamp keeps the target between 0 and canvasWidth, so another Left swipe at x =
            // canvasWidth leaves it there.
            if(raceMenuPosition.x > canvasWidth)
                raceMenuPosition = new Vector3(canvasWidth,raceMenuPosition.y,raceMenuPosition.z);
            else if (raceMenuPosition.x < 0f)
                raceMenuPosition = new Vector3(0f,raceMenuPosition.y,raceMenuPosition.z);
            currentMove = MoveType.none;
        }
        raceMenuPosDelta = Vector3.zero;
    }
}
